/*
 * Runs a dressing-room scene for one customizable character, kept as a child of this object. UI
 * buttons call the public methods, which forward each change to the character's TTBoyPrefabMaker
 * or TTGirlPrefabMaker according to `gender` and sometimes play a reaction clip on `anim`.
 * NextCharacter swaps the instance and refreshes `Character`, `anim` and its controller, so the
 * forwarding methods always act on the current one. CamPos and LockZoomONOFF choose a target
 * transform, and Update then calls MoveCam every frame until the camera arrives. Start must run
 * first because it builds `Panels`, `Target` and `LookAt`, which later calls rely on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ToonTeens
{
    public class TTDressingRoom : MonoBehaviour
    {
        public Camera Mcam; //Main Camera
        /// <summary>
        /// NextCharacter wraps CharIndex to 0–3, so Boys and Girls each need at least four entries.
        /// </summary>
        public GameObject[] Boys; //Prefabs (Active, more tan one can be active, or none)
        public GameObject[] Girls; //Prefabs (Active, more than one can be active, or none)
        /// <summary>
        /// Holds either Boys or Girls, and ChangeGender swaps it before NextCharacter indexes into
        /// it.
        /// </summary>
        private GameObject[] ActiveChars;
        /// <summary>
        /// The first ten go into Panels, boy slots first and girl slots second; GirlLegs, BoyHood
        /// and GirlHood are toggled on their own by the hood and legs checks.
        /// </summary>
        public GameObject Top, Head, Chest, Legs, Feet, TopGirl, HeadGirl, ChestGirl, LegsGirl, FeetGirl, GirlLegs, BoyHood, GirlHood; //to enable each ProperPanel
        private GameObject Character; //Current Character
        public RuntimeAnimatorController DRBoyAnimations; //Boy Check on Status
        public RuntimeAnimatorController DRGirlAnimations; //Girl Check on Status
        private Animator anim;
        /// <summary>
        /// Indexed the same way as LookAt, 0 to 5; index 5 is the starting shot and the only one
        /// used while zoom is locked.
        /// </summary>
        public Transform[] campositions;
        /// <summary>
        /// MovilCam false locks the camera to campositions[5]; OnPosition false means Update keeps
        /// calling MoveCam.
        /// </summary>
        private bool MovilCam, OnPosition;
        /// <summary>
        /// Keeps the last requested shot even while zoom is locked, so LockZoomONOFF can return to
        /// it.
        /// </summary>
        private int Cam2Pos;
        private Vector3 Distance;
        /// <summary>
        /// CamStartPosition is a reference to the camera's own transform, not a snapshot, so
        /// MoveCam always lerps from where the camera currently is.
        /// </summary>
        private Transform CamStartPosition, CamEndPosition;
        private GameObject[] Panels; //Panels access
        private int CharIndex; //index of the current Character
        private int gender; //Select Character's gender 0-Boys 1-Girls
        /// <summary>
        /// Stores the raw index passed to ActivePanel; the gender offset of 5 is applied only when
        /// the panel is activated.
        /// </summary>
        private int panel; //Know the Current active Panel index and sum 5 points if Gender = 1
        /// <summary>
        /// Heights above the root for the look-at target, one per campositions index.
        /// </summary>
        private float[] LookAt; //Array to know the size of the avatars
        private Transform Target; //target object to lookat
        /// <summary>
        /// idletime counts up each frame; nextidle is the random 2–4 second wait before the next
        /// idle change.
        /// </summary>
        private float idletime, nextidle; // Time and acum for the idle animations

        void Start()
        {
            MovilCam = true;
            idletime = 0;
            nextidle = 2;
            Cam2Pos = 5;
            panel = 0;
            Mcam.transform.position = campositions[5].position;
            Mcam.transform.rotation = campositions[5].rotation;
            CharIndex = 0;

            // Assumes the scene character is the second child; child 0 is used as the look-at
            // target below.
            Character = transform.GetChild(1).gameObject;
            // A Playanimation component, if present, is disabled so it does not drive the
            // character alongside this script.
            if (Character.TryGetComponent<Playanimation>(out Playanimation tmppa))
            {
                tmppa.enabled = false;
            }


            // The initial character is always prepared through TTBoyPrefabMaker.
            Character.GetComponent<TTBoyPrefabMaker>().Getready();
            anim = Character.GetComponent<Animator>();
            // `gender` has not been assigned yet, so it holds its default 0 and the boy controller
            // is chosen.
            if (gender == 0)
            {
                anim.runtimeAnimatorController = DRBoyAnimations;
            }
            else
            {
                anim.runtimeAnimatorController = DRGirlAnimations;
            }

            OnPosition = true;
            // Boy panels fill slots 0–4 and girl panels fill slots 5–9, which lets ActivePanel add
            // 5 * gender to an index.
            Panels = new GameObject[] { Top, Head, Chest, Legs, Feet, TopGirl, HeadGirl, ChestGirl, LegsGirl, FeetGirl };
            for (int h = 0; h < Panels.Length; h++)
            {
                Panels[h].SetActive(false);
            }
            ActiveChars = Boys;
            gender = 0;
            Target = transform.GetChild(0);
            LookAt = new float[] { 1.238f, 1.238f, .851f, .358f, .048f, .851f };
            Target.transform.position = transform.position + (Vector3.up * LookAt[0]);
            CamStartPosition = Mcam.transform;
            CamEndPosition = campositions[5];
        }

        void Update()
        {
            // The glide runs one step per frame until MoveCam sets OnPosition back to true.
            if (!OnPosition) { MoveCam(); } //Camera View movement
            idletime += Time.deltaTime; //Idle Anims
            if(idletime>nextidle) 
            {
                // Random.Range with ints excludes the upper bound, so the pick is 0 to 23; the
                // other shots are always held at idle 0.
                if (Cam2Pos == 5 || !MovilCam) //only restricted idle animations on specific shot's closeness 
                {
                    anim.SetInteger("idles", Random.Range(0, 24)); //From idle 0 to 23 Clips
                }
                else
                {
                    anim.SetInteger("idles", 0); //From idle 0 which is the rright idle pose for quick shots
                }
                // The float overload includes both ends, so the next change comes after 2 to 4
                // seconds.
                nextidle = Random.Range(2f, 4f);
                idletime = 0;
            }

            // Horizontal input of 1 turns the character at 90 degrees per second, and a positive
            // axis turns it counter-clockwise.
            transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * Time.deltaTime * -90); //Manual rotation
            // GetKey is true on every frame while the key is held. Quaternion.Euler(Vector3.up) is
            // a one-degree yaw, so any manual turn is discarded.
            if (Input.GetKey("s")) //Return Character to initial Rotation but keeping the y rotation
            {
                transform.rotation = Quaternion.Euler(Vector3.up);
            }
            if (Input.GetKey("w")) //Return Character to initial Rotation but keeping the y rotation
            {
                transform.rotation= Quaternion.Euler(Vector3.up); 
                // Adds 180 degrees to the same reset, turning the character to face the other way.
                transform.Rotate(Vector3.up * 180);
            }

        }

        #region "Boy's functions"
        public void SetHair(int index) //Select
        {
            Character.GetComponent<TTBoyPrefabMaker>().Sethair(index);
            // Coin(10) succeeds half the time, and the clip name becomes "hair0" or "hair1".
            if (Coin(10)) { anim.Play("hair" + Random.Range(0, 2).ToString()); }
        }

        public void NextHairColor() //Next Pallete
        {
            // Next and Prev call the same TTBoyPrefabMaker method, passing 0 for next and 1 for
            // previous.
            Character.GetComponent<TTBoyPrefabMaker>().Nexthaircolor(0);
        }
        public void PrevHairColor() //Previous Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nexthaircolor(1);
        }
        public void NextHatColor() //Next Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nexthatcolor(0);
        }
        public void PrevHatColor() //Previous Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nexthatcolor(1);
        }
        public void NextSkinColor() //Next Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextskincolor(0);
            if (Coin(10)) { anim.Play("skin" + Random.Range(0, 2).ToString()); }
        }
        public void PrevSkinColor() //Previous Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextskincolor(1);
            if (Coin(10)) { anim.Play("skin" + Random.Range(0, 2).ToString()); }
        }

        public void NextEyesColor() //Next Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nexteyescolor(0);
            if (Coin(10)) { anim.Play("eyes" + Random.Range(0, 2).ToString()); }
        }
        public void PrevEyesColor() //previous Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nexteyescolor(1);
            if (Coin(10)) { anim.Play("eyes" + Random.Range(0, 2).ToString()); }
        }
        public void NextGlasses() //Next type
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextglasses(0);
        }
        public void PrevGlasses() //Previous Type
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextglasses(1);
        }
        public void GlassesONOFF()
        {
            Character.GetComponent<TTBoyPrefabMaker>().Glasseson();
            // glassesactive is read after the toggle, so the reaction can only play when the
            // glasses have just been turned on.
            if (Character.GetComponent<TTBoyPrefabMaker>().glassesactive) { if (Coin(10)) { anim.Play("glasses" + Random.Range(0, 2).ToString()); } }
        }

        public void SetChest(int index) //Select 
        {
            Character.GetComponent<TTBoyPrefabMaker>().Setchest(index);
            if (Coin(10)) { anim.Play("chest" + Random.Range(0, 2).ToString()); }
        }

        public void NextChestColor(int index) //Next Pallete
        {
            // The index comes from the UI button and is passed through unchanged.
            Character.GetComponent<TTBoyPrefabMaker>().Nextchestcolor(index);
        }

        public void NextJacketColor(int index) //Next Jacket Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextjacketcolor(index);
        }


        public void SetLegs(int index) //Select
        {
            Character.GetComponent<TTBoyPrefabMaker>().Setlegs(index);
            if (Coin(10)) { anim.Play("legs" + Random.Range(0, 2).ToString()); }
        }

        public void NextLegsColor(int index) //Next Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextlegscolor(index);
        }

        public void SetFeet(int index) //Select
        {
            Character.GetComponent<TTBoyPrefabMaker>().Setfeet(index);
            if (Coin(10)) { anim.Play("feet" + Random.Range(0, 2).ToString()); }
        }

        public void NextFeetColor(int index) //Next Pallete
        {
            Character.GetComponent<TTBoyPrefabMaker>().Nextfeetcolor(index);
        }
        #endregion

        #region "Girl's functions"
        public void SetHairGirl(int index) //Select
        {
            Character.GetComponent<TTGirlPrefabMaker>().Sethair(index);
            if (Coin(10)) { anim.Play("hair" + Random.Range(0, 2).ToString()); }
        }

        public void NextHairColorGirl() //Next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nexthaircolor(0);
        }
        public void PrevHairColorGirl() //Previous Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nexthaircolor(1);
        }
        public void NextHatColorGirl() //next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nexthatcolor(0);
        }
        public void PrevHatColorGirl() //previous Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nexthatcolor(1);
        }

        public void NextSkinColorGirl() //Next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextskincolor(0);
            if (Coin(10)) { anim.Play("skin" + Random.Range(0, 2).ToString()); }
        }
        public void PrevSkinColorGirl() //Previous Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextskincolor(1);
            if (Coin(10)) { anim.Play("skin" + Random.Range(0, 2).ToString()); }
        }

        public void NextEyesColorGirl() //Next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nexteyescolor(0);
            if (Coin(10)) { anim.Play("eyes" + Random.Range(0, 2).ToString()); }
        }
        public void PrevEyesColorGirl() //previous Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nexteyescolor(1);
            if (Coin(10)) { anim.Play("eyes" + Random.Range(0, 2).ToString()); }
        }
        public void NextGlassesGirl() //Next type
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextglasses(0);
        }
        public void PrevGlassesGirl() //Previous Type
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextglasses(1);
        }
        public void GlassesONOFFGirl()
        {
            Character.GetComponent<TTGirlPrefabMaker>().Glasseson();
            if (Character.GetComponent<TTGirlPrefabMaker>().glassesactive) { if (Coin(10)) { anim.Play("glasses" + Random.Range(0, 2).ToString()); } }
        }

        public void SetChestGirl(int index) //Select 
        {
            // GirlLegs is shown while Setchest runs, then set from legsactive, which is read after
            // the chest change so the panel follows the new chest choice.
            GirlLegs.SetActive(true);Character.GetComponent<TTGirlPrefabMaker>().Setchest(index);
            if(!Character.GetComponent<TTGirlPrefabMaker>().legsactive) { GirlLegs.SetActive(false); } else { GirlLegs.SetActive(true); }
            if (Coin(10)) { anim.Play("chest" + Random.Range(0, 2).ToString()); }
        }

        public void NextChestColorGirl(int index) //Next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextchestcolor(index);
        }

        public void NextJacketColorGirl(int index) //Next Jacket Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextjacketcolor(index);
        }


        public void SetLegsGirl(int index) //Select
        {
            Character.GetComponent<TTGirlPrefabMaker>().Setlegs(index);
            if (Coin(10)) { anim.Play("legs" + Random.Range(0, 2).ToString()); }
        }

        public void NextLegsColorGirl(int index) //Next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextlegscolor(index);
        }

        public void SetFeetGirl(int index) //Select
        {
            Character.GetComponent<TTGirlPrefabMaker>().Setfeet(index);
            if (Coin(10)) { anim.Play("feet" + Random.Range(0, 2).ToString()); }
        }

        public void NextFeetColorGirl(int index) //Next Pallete
        {
            Character.GetComponent<TTGirlPrefabMaker>().Nextfeetcolor(index);
        }
        #endregion

        #region "Common functions"
        /// <summary>
        /// Hoodonoff, Hoodupdpwn and JacketONOFF only choose the boy or girl prefab maker by
        /// `gender` and forward the call.
        /// </summary>
        public void Hoodonoff()
        {
            if (gender == 0)
            {
                Character.GetComponent<TTBoyPrefabMaker>().Hoodonoff();
            }
            else
            {
                Character.GetComponent<TTGirlPrefabMaker>().Hoodonoff();
            }
        }
        public void Hoodupdpwn()
        {
            if (gender == 0)
            {
                Character.GetComponent<TTBoyPrefabMaker>().Hoodupdown();
            }
            else
            {
                Character.GetComponent<TTGirlPrefabMaker>().Hoodupdown();
            }
        }
        public void JacketONOFF()
        {
            if (gender == 0)
            {
                Character.GetComponent<TTBoyPrefabMaker>().Jacketon();
            }
            else
            {
                Character.GetComponent<TTGirlPrefabMaker>().Jacketon();
            }
        }

        /// <summary>
        /// Hides every panel and then shows one. For example, with gender 1 and index 2 the offset
        /// is 5, so Panels[7] (ChestGirl) is shown.
        /// </summary>
        public void ActivePanel(int index) //Which Panel is ON acording to the current gender
        {
            panel = index;
            int tmp = 5 * gender;
            for (int g = 0; g < Panels.Length; g++)
            {
                Panels[g].SetActive(false);
            }
            if (index < Panels.Length) { Panels[index + tmp].SetActive(true); }
            // The hood toggle panel is refreshed because a panel change can hide or show it.
            CheckHood();
        }

        public void Randomize() //Randomize Button
        {
            if (gender == 0)
            {
                Character.GetComponent<TTBoyPrefabMaker>().Randomize();
            }
            else
            {
                Character.GetComponent<TTGirlPrefabMaker>().Randomize();
            }

            // Hood panels are refreshed here only when the last recorded panel index is 0 or 5;
            // otherwise they keep their state.
            if (panel == 5 || panel == 0)
            {
                if (gender == 0)
                {
                    if (Character.GetComponent<TTBoyPrefabMaker>().hoodable && Character.GetComponent<TTBoyPrefabMaker>().hoodon)
                    {
                        BoyHood.SetActive(true);
                    }
                    else
                    {
                        BoyHood.SetActive(false);
                    }
                }
                else
                {
                    if (Character.GetComponent<TTGirlPrefabMaker>().hoodable && Character.GetComponent<TTGirlPrefabMaker>().hoodon) { GirlHood.SetActive(true); }else { GirlHood.SetActive(false); }
                }
            }

            for (int h = 0; h < Panels.Length; h++) //Turn off all panels
            {
                Panels[h].SetActive(false);
            }
            // All panels are closed and the camera returns to the starting shot, so the whole
            // randomized outfit is in view.
            CamPos(5);
            if (Coin(10)) { anim.Play("randomize" + Random.Range(0, 2).ToString()); }
        }

        public void Nude() //Nude Button
        {
            if (gender == 0) 
            {
                Character.GetComponent<TTBoyPrefabMaker>().Nude();
            }
            else 
            {
                Character.GetComponent<TTGirlPrefabMaker>().Nude();
            }
            if (Coin(10)) { anim.Play("embarrassed"); }
        }

        /// <summary>
        /// If zoom is locked the camera still heads to shot 5, but the look-at target moves to the
        /// height for the requested index. For example, CamPos(3) raises the target 0.358 above the
        /// root.
        /// </summary>
        public void CamPos(int index) //To Move Camera, include gender sum
        {
            Cam2Pos = index; //the index of the camera position you want to reach
            CamStartPosition = Mcam.transform; //where are you now

            if (MovilCam) 
            {
                CamEndPosition = campositions[Cam2Pos]; //store the End Position for transition
            }
            else 
            {
                CamEndPosition = campositions[5]; //store the End Position for transitioN
            }

            Distance = CamEndPosition.position - Mcam.transform.position; //Distance between two points
            
            // If the camera is already within 0.0125 units, OnPosition is left as it is and no
            // glide starts.
            if (Distance.magnitude > .0125f) { OnPosition = false; } //If are far between them, moving Camera on position
            Target.transform.position = transform.position + (Vector3.up * LookAt[index]);
        }

        public void ChangeGender() //Change Gender Button
        {
            for (int h = 0; h < Panels.Length; h++)
            { //desactive all panels
                Panels[h].SetActive(false);
            }

            // gender and ActiveChars have to change before NextCharacter, which reads both to pick
            // the prefab, the maker component and the controller.
            if (gender == 0) //switch gender
            {
                gender = 1;
                ActiveChars = Girls;
                // Passing 0 keeps CharIndex, so the new gender's character appears in the same
                // slot.
                NextCharacter(0);
            }
            else
            {
                gender = 0;
                ActiveChars = Boys;
                NextCharacter(0);
            }

            CamPos(5); 
            CheckHood();
        }

        public void NextCharacter(int next) //Next Character Button
        {
            // Destroy is deferred to the end of the frame, and the new instance is created as
            // another child right away.
            Destroy(Character); //Destroy Current Character
            CharIndex += next; //Select Pervius, Next or Random Character
            // The index wraps across four slots: 3 + 1 gives 4, which becomes 0, and 0 - 1 becomes
            // 3. A step of +2 from 3 gives 5, which also becomes 0.
            if (CharIndex < 0) { CharIndex = 3; }else if (CharIndex > 3) { CharIndex = 0; }
            Character = Instantiate(ActiveChars[CharIndex], transform); //Instance a new Character based on BBPM script 
            if (Character.TryGetComponent<Playanimation>(out Playanimation tmppa))
            {
                tmppa.enabled = false;
            }
            if (gender == 0)
            {
                Character.GetComponent<TTBoyPrefabMaker>().Getready();
            }
            else
            {
                Character.GetComponent<TTGirlPrefabMaker>().Getready();
            }
            // anim must be replaced because the old Animator is destroyed with the old character,
            // and the idle and reaction code uses it.
            anim = Character.GetComponent<Animator>(); //Get Animator
            if (gender == 0) 
            {
                anim.runtimeAnimatorController = DRBoyAnimations; //Boy Anims Controller
            }
            else 
            {
                anim.runtimeAnimatorController = DRGirlAnimations; //Girl Anims Controller
            }
            // Values run 0 to 6, so salute1 and salute2 each have a 1 in 7 chance and wave has 5
            // in 7.
            int tmp = Random.Range(0, 7);
            if (tmp == 0)
            {
                anim.Play("salute1");
            }
            else if (tmp == 1)
            {
                anim.Play("salute2");
            }
            else
            {
                anim.Play("wave");
            }
            // For girls the legs panel follows legsactive; for boys it is always shown.
            if (gender == 1) { if (!Character.GetComponent<TTGirlPrefabMaker>().legsactive) { GirlLegs.SetActive(false); } else { GirlLegs.SetActive(true); } }
            else
            {
                GirlLegs.SetActive(true);
            }
            CheckHood();
        }
        public void Embarrasment() //Embarasment animation Button
        {
            // Blends into the clip over 0.025 of its normalized length instead of cutting straight
            // to it, as Play does.
            anim.CrossFade("embarrassed",0.025f);
        }

        public void LockZoomONOFF()
        {
            MovilCam = !MovilCam;
            if (MovilCam) 
            {
                // Unlocking returns to the last requested shot, which Cam2Pos kept while zoom was
                // locked.
                CamEndPosition = campositions[Cam2Pos]; //store the End Position for transition
            }
            else 
            {
                CamEndPosition = campositions[5]; //store the End Position for transitioN
            }
            OnPosition = false;
            // One step runs at once, and Update continues the glide because OnPosition is now
            // false.
            MoveCam();
        }
        //Fuctions

        private void CheckHood()
        {
            // A hood panel is shown only when the character's outfit is hoodable and the hood is
            // on.
            if (gender == 0)
            {
                if (Character.GetComponent<TTBoyPrefabMaker>().hoodable && Character.GetComponent<TTBoyPrefabMaker>().hoodon)
                {
                    BoyHood.SetActive(true);
                }
                else
                {
                    BoyHood.SetActive(false);
                }
            }
            else
            {
                if (Character.GetComponent<TTGirlPrefabMaker>().hoodable && Character.GetComponent<TTGirlPrefabMaker>().hoodon)
                {
                    GirlHood.SetActive(true);
                }
                else
                {
                    GirlHood.SetActive(false);
                }
            }
        }
        private void MoveCam()
        {
            // Distance is measured before this step, so OnPosition turns true one frame after the
            // camera comes within range.
            Distance = CamEndPosition.position - Mcam.transform.position;
            // The start is the camera's own transform, so each call covers 1.25% of the remaining
            // gap, easing out. The step is per frame with no deltaTime: a 2-unit gap takes about
            // 400 frames to drop under 0.0125.
            Mcam.transform.position = Vector3.Lerp(CamStartPosition.position, CamEndPosition.position, .0125f); //camera move
            Mcam.transform.rotation = Quaternion.Lerp(CamStartPosition.rotation, CamEndPosition.rotation, .0125f); //camera rotation
            // The camera stops within 0.0125 units instead of landing exactly on the target, and
            // the rotation is not checked.
            if (Distance.magnitude < .0125f){ OnPosition = true; } //FLAG 
        }

        private bool Coin(int range) //Range is to control probability
        {
            // With range 10 the pick is 0 to 9, and five of the ten values are below 5, so it
            // returns true half the time; a range of 5 or less always returns true.
            if (Random.Range(0, range) < 5)
            {
                return true;
            }
            else { return false; }
        }
        #endregion
    }
}
