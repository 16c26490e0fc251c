/*
 * Constants and enums shared by the training screens: UI types used when switching screens, cheer
 * items, placement, menus and per-character training states.
 */
namespace Home.Training
{
    public class TrainingDefine
    {
        /// <summary>
        /// The focus controller passes this value as the duration of the character rotation when it
        /// activates.
        /// </summary>
        public static readonly float CharacterRotationDulation = 0.4f;

        public enum CHEER_ERROR_TYPE
        {
            NO_DRAG,
            FINISHED
        }

        public enum CheerItem
        {
            UNDEF,
            PLUM,
            DRINK,
            PAN,
            JELLY,
            BOWL
        }

        public enum PlaceType
        {
            LEFT,
            CENTER,
            RIGHT,
            NONE
        }

        /// <summary>
        /// Values passed to Change when switching screens. The focus controller treats only FOCUS
        /// as its own type.
        /// </summary>
        public enum TRAINING_UI_TYPE
        {
            NONE,
            TOP,
            FOCUS,
            SELECT,
            START,
            CHEER,
            COMPLETE
        }

        public enum TrainingMenu
        {
            NONE,
            STRETCH,
            JOMP_ROOP,
            HULAHOOP,
            KENDO,
            YOGA
        }

        public enum TrainingStateType
        {
            LOCK,
            NONE,
            TRAINING,
            COMPLETE
        }
    }
}
