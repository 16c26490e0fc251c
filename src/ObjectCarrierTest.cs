using System.Collections;
using TalsaRa;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjectCarrierTest : MonoBehaviour
{
    private IEnumerator Start()
    {
        // Feeds every character model from the CharacterManager and the scene's StageController to
        // the BattleObjectExporter's collectors. It then waits two frames and loads the "Blank"
        // scene.
        MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModelList().ForEach(MonoBehaviourExtendSingleton<BattleObjectExporter>.Instance.ModelExporter.Collect);
        MonoBehaviourExtendSingleton<BattleObjectExporter>.Instance.StageExporter.Collect(FindObjectOfType<StageController>());
        yield return 0;
        yield return 0;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Blank");
        yield return 0;
    }
}
