// Stand-in for ToonTeens' character makers (TTBoyPrefabMaker, TTGirlPrefabMaker) and Playanimation: the dressing room's chosen parts, colours and toggles, kept as state.
using System.Linq;
using UnityEngine;

namespace ToonTeens
{
    /// <summary>
    /// What both makers share. Parts are indexes into their option counts (-1: none), colours are indexes into a
    /// palette of colorCount entries; Next*color(0) goes forward, Next*color(1) back, wrapping around.
    /// </summary>
    public class TTPrefabMaker : MonoBehaviour
    {
        public int hairCount = 8;
        public int chestCount = 8;
        public int legsCount = 6;
        public int feetCount = 6;
        public int glassesCount = 4;
        public int colorCount = 8;
        [Tooltip("Chest options that come with a hood")]
        public int[] hoodChests = { 2, 3 };

        public int hair;
        public int chest;
        public int legs;
        public int feet;
        public int glasses;
        public int haircolor;
        public int hatcolor;
        public int skincolor;
        public int eyescolor;
        public int chestcolor;
        public int jacketcolor;
        public int legscolor;
        public int feetcolor;

        public bool ready;
        public bool glassesactive;
        public bool jacketactive;
        public bool hoodable;
        public bool hoodon;
        public bool hoodup;

        public void Getready()
        {
            UpdateChest();
            ready = true;
        }

        public void Sethair(int index)
        {
            hair = Mathf.Clamp(index, 0, hairCount - 1);
        }

        public void Setchest(int index)
        {
            chest = Mathf.Clamp(index, 0, chestCount - 1);
            UpdateChest();
        }

        public void Setlegs(int index)
        {
            legs = Mathf.Clamp(index, 0, legsCount - 1);
        }

        public void Setfeet(int index)
        {
            feet = Mathf.Clamp(index, 0, feetCount - 1);
        }

        public void Nextglasses(int direction)
        {
            glasses = Step(glasses, direction, glassesCount);
        }

        public void Nexthaircolor(int direction)
        {
            haircolor = Step(haircolor, direction, colorCount);
        }

        public void Nexthatcolor(int direction)
        {
            hatcolor = Step(hatcolor, direction, colorCount);
        }

        public void Nextskincolor(int direction)
        {
            skincolor = Step(skincolor, direction, colorCount);
        }

        public void Nexteyescolor(int direction)
        {
            eyescolor = Step(eyescolor, direction, colorCount);
        }

        public void Nextchestcolor(int direction)
        {
            chestcolor = Step(chestcolor, direction, colorCount);
        }

        public void Nextjacketcolor(int direction)
        {
            jacketcolor = Step(jacketcolor, direction, colorCount);
        }

        public void Nextlegscolor(int direction)
        {
            legscolor = Step(legscolor, direction, colorCount);
        }

        public void Nextfeetcolor(int direction)
        {
            feetcolor = Step(feetcolor, direction, colorCount);
        }

        public void Glasseson()
        {
            glassesactive = !glassesactive;
        }

        public void Jacketon()
        {
            jacketactive = !jacketactive;
        }

        /// <summary>The hood shows only on a chest that has one.</summary>
        public void Hoodonoff()
        {
            hoodon = hoodable && !hoodon;
        }

        public void Hoodupdown()
        {
            if (hoodon)
            {
                hoodup = !hoodup;
            }
        }

        public void Randomize()
        {
            hair = Random.Range(0, hairCount);
            chest = Random.Range(0, chestCount);
            legs = Random.Range(0, legsCount);
            feet = Random.Range(0, feetCount);
            glasses = Random.Range(0, glassesCount);
            haircolor = Random.Range(0, colorCount);
            hatcolor = Random.Range(0, colorCount);
            skincolor = Random.Range(0, colorCount);
            eyescolor = Random.Range(0, colorCount);
            chestcolor = Random.Range(0, colorCount);
            jacketcolor = Random.Range(0, colorCount);
            legscolor = Random.Range(0, colorCount);
            feetcolor = Random.Range(0, colorCount);
            glassesactive = Random.Range(0, 2) == 1;
            jacketactive = Random.Range(0, 2) == 1;
            UpdateChest();
            hoodon = hoodable && Random.Range(0, 2) == 1;
            hoodup = hoodon && Random.Range(0, 2) == 1;
        }

        /// <summary>Takes off every piece of clothing: chest, jacket and hood, legs, feet, glasses.</summary>
        public void Nude()
        {
            chest = -1;
            legs = -1;
            feet = -1;
            jacketactive = false;
            glassesactive = false;
            UpdateChest();
        }

        protected virtual void UpdateChest()
        {
            hoodable = chest >= 0 && hoodChests != null && hoodChests.Contains(chest);
            if (!hoodable)
            {
                hoodon = false;
                hoodup = false;
            }
        }

        private static int Step(int current, int direction, int count)
        {
            if (count <= 0)
            {
                return current;
            }

            int next = current + (direction == 1 ? -1 : 1);
            return ((next % count) + count) % count;
        }
    }

    public class TTBoyPrefabMaker : TTPrefabMaker
    {
    }

    public class TTGirlPrefabMaker : TTPrefabMaker
    {
        [Tooltip("Chest options that are dresses: the legs are hidden under them")]
        public int[] dressChests = { 6, 7 };

        public bool legsactive = true;

        protected override void UpdateChest()
        {
            base.UpdateChest();
            legsactive = chest < 0 || dressChests == null || !dressChests.Contains(chest);
        }
    }

    /// <summary>The pack's demo animation player; the dressing room turns it off.</summary>
    public class Playanimation : MonoBehaviour
    {
    }
}
