/*
 * Sorts machines into classes: by category into strength or cardio, by ID into the ENFree range,
 * and cardio machine IDs into machine groups. A null machine counts as neither strength nor
 * cardio, and no method here throws on unknown input.
 */
using System;

namespace LorraZo.Model
{
    public class MachineLibrary
    {
        public static bool IsStrengthMachine(Machine machine)
        {
            if (machine == null) return false;
            // MachineCategory.Convert maps the stored CategoryID to a TypeDevice, and only that
            // result decides the answer.
            TypeDevice classType = MachineCategory.Convert(machine.CategoryID);
            if (classType == TypeDevice.STRENGTH) return true;
            return false;
        }

        public static bool IsCardioMachine(Machine machine)
        {
            if (machine == null) return false;
            TypeDevice classType = MachineCategory.Convert(machine.CategoryID);

            if (classType == TypeDevice.CARDIO) return true;
            return false;
        }

        /// <summary>
        /// Any ID from DEVICE_ENFREE_DEF upward counts, so 15999 gives false and 16000 gives true.
        /// </summary>
        public static bool IsENFreeMachine(int machineID)
        {
            return machineID >= MachineConstants.DEVICE_ENFREE_DEF;
        }

        /// <summary>
        /// The int is cast to CardioMachineID without any check. Any number with no listed case,
        /// including IDs of other machine kinds, falls through to NOGROUP.
        /// </summary>
        public static JalroRoMachineGroup GetJalroRoMachineGroup(int machineID)
        {
            switch ((CardioMachineID) machineID)
            {
                case CardioMachineID.CROSSWALKER:
                case CardioMachineID.BIKE:
                case CardioMachineID.CRUISER:
                    return JalroRoMachineGroup.FIETSGROUP;
                case CardioMachineID.STEPPER:
                case CardioMachineID.STAIRS:
                    return JalroRoMachineGroup.STAPGROUP;
                default:
                    return JalroRoMachineGroup.NOGROUP;
            }
        }
    }


}
