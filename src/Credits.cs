/*
 * Credits screen: fades the music out on start and offers button handlers that re-enable "Title"
 * and return to the title scene, open the configured Play Store page, or open an external games
 * page.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{
    public UnitySceneAsset titleScreen;
    public string demoVideoPath;

    void Start()
    {
        Music.FadeoutMusic();
    }

    public void BackToTitle()
    {
        DisableByTheRestOfTheSession.Enable("Title");
        Transition.ChangeTo(titleScreen.name);
    }

    public void OpenStore()
    {
        SocialPlugin.OpenStoreDetails(SocialPluginConfig.playStoreBundleId);
    }

    public void MoreGames()
    {
        Application.OpenURL("http://www.moregames.example");
    }
}
