/*
 * A read-only result passed to OnScriptEnd, holding the VR mode the story camera ended in and
 * whether the story was skipped.
 */
using UnityEngine;



namespace Home

{
    /// <summary>

    /// ストーリー終了情報

    /// </summary>

    public class StoryEndParam

    {

        public StoryEndParam(GameCameraController.VRMode vrmode, bool skipped)

        {

            VrMode = vrmode;

            Skipped = skipped;

        }



        public GameCameraController.VRMode VrMode

        {

            get; private set;

        }



        public bool Skipped

        {

            get; private set;

        }



    }

}
