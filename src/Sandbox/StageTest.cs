/*
 * Switches characters to opaque rendering and creates one stage. Once the base stage has loaded,
 * it reloads one of two random variants every five seconds while Update spins the stage.
 */
using System.Collections;
using UnityEngine;

namespace Sandbox
{
    public class StageTest : MonoBehaviour
    {
        private StageController _stage;

        private IEnumerator Start()
        {
            var camera = GameCameraController.Instance;
            camera.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
            _stage = StageController.Create(null);
            _stage.LoadStage("bg_1510_hokenshitsu");
            while (_stage.isLoading)
            {
                yield return null;
            }
            // The first call comes at once, then one every five seconds, with the method found by
            // its name.
            InvokeRepeating("Change", 0.0f, 5.0f);
        }

        private void Change()
        {
            // The integer overload excludes 2, so only cases 0 and 1 occur, each with even chance.
            switch (Random.Range(0, 2))
            {
                case 0:
                    _stage.LoadStage("bg_1510_hokenshitsu_d");
                    break;
                case 1:
                    _stage.LoadStage("bg_1510_hokenshitsu_e");
                    break;
            }
        }

        void Update()
        {
            if (_stage != null)
            {
                // At 36 degrees a second, the stage makes one full turn every ten seconds.
                _stage.transform.Rotate(0,36.0f *Time.deltaTime, 0);
            }
        }
    }
}
