/*
 * Moves a character to a location over the navmesh. If the character's current unit driver is not
 * a UnitDriverNavmesh, it is swapped for a navmesh driver before the move and restored afterwards.
 * The destination is first snapped onto the navmesh, then handed to Motion.MoveToLocation, whose
 * completion callback records the outcome in a NavigationResult that Run awaits. When the move
 * fails, the OnFail instructions run, the driver is restored, and CancelOnFail can stop the rest
 * of the instruction list. With WaitToArrive off, Run returns at once and the driver is restored
 * from the move callback instead.
 */
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;

namespace GameCreator.Runtime.VisualScripting
{
    /// <summary>
    /// Instruction that routes the character through the navmesh regardless of which unit driver it
    /// normally uses.
    /// </summary>
    [Serializable]
    [Version(0, 1, 1)]

    [Title("Move To using navmesh")]
    [Description("Instructs the Character to move to a new location using navmesh")]

    [Category("SydaNex/Characters/Navigation/Move To")]

    [Parameter("Location", "The position and rotation of the destination")]
    [Parameter("Stop Distance", "Distance to the destination that the Character considers it has reached the target")]
    [Parameter("Cancel on Fail", "Stops executing the rest of Instructions if the path has been obstructed")]
    [Parameter("On Fail", "A list of Instructions executed when it can't reach the destination")]

    [Example("The Stop Distance field is useful if you want [Character A] to approach another [Character B]. With a Stop Distance of 0, [Character A] tries to occupy the same space as the other one, bumping into it. Having a Stop Distance value of 2 allows [Character A] to stop 2 units away from [Character B]'s position")]

    [Keywords("Walk", "Run", "Position", "Location", "Destination")]
    [Image(typeof(IconCharacterWalk), ColorTheme.Type.TextLighter)]
    public class InstructionCharacterNavigationMoveToNavMesh : TInstructionCharacterNavigation
    {
        /// <summary>
        /// Serialized settings that shape how Run waits and how it reacts to a failed move.
        /// </summary>
        [Serializable]
        public class NavigationOptions
        {
            /// <summary>
            /// When true, Run blocks until the move callback fires. When false, Run returns
            /// straight after issuing the move, and the driver is restored later inside the
            /// callback.
            /// </summary>
            [SerializeField] private bool m_WaitToArrive = true;
            [SerializeField] private bool m_CancelOnFail = true;
            [SerializeField] private InstructionList m_OnFail = new InstructionList();

            public bool WaitToArrive => this.m_WaitToArrive;
            public bool CancelOnFail => this.m_CancelOnFail;
            public InstructionList OnFail => this.m_OnFail;
        }

        [SerializeField]
        private PropertyGetLocation m_Location = GetLocationNavigationMarker.Create;

        [SerializeField] private PropertyGetDecimal m_StopDistance = GetDecimalConstantZero.Create;
        [SerializeField] private NavigationOptions m_Options = new NavigationOptions();

        /// <summary>
        /// Recreated at the start of each Run. The move callback writes into it, and Run polls it
        /// to learn whether the character arrived.
        /// </summary>
        [NonSerialized] private NavigationResult m_Result;

        public override string Title => $"DRALETO Move {this.m_Character} to {this.m_Location}";

        protected override async Task Run(Args args)
        {
            this.m_Result = new NavigationResult();

            Character character = this.m_Character.Get<Character>(args);
            if (character == null) return;

            IUnitDriver driver = character.Kernel.Driver;
            // Set only when this instruction swapped the driver, so a character that already uses
            // a navmesh driver is never changed.
            bool needToRevertDriver = false;
            TUnitDriver originalDriver = null;

            // Captured only when the driver is a TUnitDriver; otherwise originalDriver stays null
            // and that null is what the revert passes back.
            if (driver is TUnitDriver)
            {
                originalDriver = (TUnitDriver)driver;
            }

            if (!(driver is UnitDriverNavmesh))
            {
                character.Kernel.ChangeDriver(character, new UnitDriverNavmesh());
                needToRevertDriver = true;
            }

            Location location = this.m_Location.Get(args);

            // Position and rotation are resolved relative to args.Self.
            Vector3 position = location.GetPosition(args.Self);
            Quaternion rotation = location.GetRotation(args.Self);

            // 🔽 Snap position to NavMesh
            if (NavMesh.SamplePosition(position, out NavMeshHit hit, 5f, NavMesh.AllAreas))
            {
                // If a navmesh point lies within 5 units, the destination moves to the closest
                // one. For example, a marker 1.2 units above the floor drops onto the floor. If
                // nothing is within range, the raw position is used unchanged.
                position = hit.position;
            }

            // Uses the snapped position with the original rotation.
            Location navMeshLocation = new Location(position, rotation);

            character.Motion.MoveToLocation(
                navMeshLocation,
                (float)this.m_StopDistance.Get(args),
                (movedCharacter, success) =>
                {
                    this.m_Result.OnFinish(movedCharacter, success);
                    // Without waiting, Run may already have returned, so the driver is restored
                    // here once the move ends.
                    if (!this.m_Options.WaitToArrive) this.RevertDriverIfNeeded(needToRevertDriver, character, originalDriver);
                }
            );

            // With WaitToArrive on, this holds until the callback fires and yields its success
            // flag. With it off, it returns the default true immediately.
            if (await this.m_Result.Await(this.m_Options))
            {
                if (this.m_Options.WaitToArrive) this.RevertDriverIfNeeded(needToRevertDriver, character, originalDriver);
                return;
            }

            // Execute On Fail
            await this.m_Options.OnFail.Run(args);

            // The driver is restored only after OnFail has finished, so those instructions still
            // run with the navmesh driver in place.
            this.RevertDriverIfNeeded(needToRevertDriver, character, originalDriver);

            if (this.m_Options.CancelOnFail)
            {
                // Moves the instruction pointer past any list end, so no later instruction in this
                // list runs.
                this.NextInstruction = int.MaxValue;
            }
        }

        private static void EnableDevices(bool enable)
        {
            foreach (InputDevice device in InputSystem.devices)
            {
                if (enable)
                {
                    InputSystem.EnableDevice(device);
                }
                else
                {
                    InputSystem.DisableDevice(device);
                }
            }
        }

        /// <summary>
        /// Restores the driver captured before the swap, and does nothing when no swap happened.
        /// </summary>
        private void RevertDriverIfNeeded(bool needToRevertDriver, Character character, TUnitDriver originalDriver)
        {
            if (needToRevertDriver)
            {
                character.Kernel.ChangeDriver(character, originalDriver);
            }
        }

        /// <summary>
        /// Completion flag that the move callback sets and Await polls.
        /// </summary>
        private class NavigationResult
        {
            [NonSerialized] private bool m_Complete;
            /// <summary>
            /// Defaults to true so that a non-waiting Await reports success before the callback has
            /// fired.
            /// </summary>
            [NonSerialized] private bool m_Success = true;

            public void OnFinish(Character character, bool success)
            {
                this.m_Complete = true;
                this.m_Success = success;
            }

            /// <summary>
            /// Yields once per loop until OnFinish marks the result complete, then returns the
            /// reported success.
            /// </summary>
            public async Task<bool> Await(NavigationOptions options)
            {
                if (options.WaitToArrive)
                {
                    while (!this.m_Complete)
                    {
                        await Task.Yield();
                    }
                }

                return this.m_Success;
            }
        }
    }
}
