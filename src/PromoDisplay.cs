/*
 * Posts the game name and platform to a web endpoint and parses the JSON reply into per-language
 * text and image plus a per-platform link. It then downloads the image and waits until
 * DisplayPromoOrDefault is called. If any step failed it invokes defaultEvent; otherwise it fills
 * the title, body and image and shows the panel, where Checkout opens the link and Dismiss moves
 * straight on to defaultEvent. PromoResponse handles the parsing and language fallback, and
 * PromoResponseLocalized holds the strings picked for the current language.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PromoDisplay : MonoBehaviour
{
    [Header("Appearance")]
    [SerializeField]
    private GameObject m_Panel;
    [SerializeField]
    private RawImage m_RawImage;
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_Body;

    /// <summary>
    /// Filled only when the request and the parse succeed; Checkout reads promoloc.link.
    /// </summary>
    private PromoResponse promo;
    private PromoResponseLocalized promoloc;
    /// <summary>
    /// Texture created by the download; this component owns it and destroys it in OnDestroy.
    /// </summary>
    private Texture2D image;

    /// <summary>
    /// Gate set by DisplayPromoOrDefault; the coroutine holds its result until then, so the caller
    /// decides when the promo may appear.
    /// </summary>
    private bool display = false;

    [SerializeField]  
    [FormerlySerializedAs("baseURL")]
    private string m_BaseURL = "http://www.promo-host.example/hidden_aW4gZ2FtZSBwcm9tbw==/";
    [SerializeField]
    private string m_TestingURL = "http://127.0.0.1:8080/";  
    [SerializeField]
    private bool m_UseTesting = true;

    public string baseURL
    {
        // The testing URL is used only in the editor, with m_UseTesting on and a non-empty testing
        // URL; players always use m_BaseURL. The setter only writes m_BaseURL.
        get { return Application.isEditor && m_UseTesting && string.IsNullOrEmpty( m_TestingURL) == false? m_TestingURL : m_BaseURL; }
        set { m_BaseURL = value; }
    }

    public UnityEvent defaultEvent = new UnityEvent();
    
    private void Start()
    {
        StartCoroutine(QueryPromo());
    }

    private void OnDestroy()
    {
        if (image)
        {
            Destroy(image);
        }
    }

    private IEnumerator QueryPromo()
    {
        bool error = false;
        
        WWWForm form = new WWWForm();
        
        // Spaces become underscores, so a product named "My Game" posts game=My_Game.
        form.AddField("game", Application.productName.Replace(" ", "_"));

        string plataform = null;
        
        switch (Application.platform)
        {
            case RuntimePlatform.OSXPlayer: plataform = "mac"; break;
            case RuntimePlatform.WindowsPlayer: plataform = "windows"; break;
            case RuntimePlatform.IPhonePlayer: plataform = "ios"; break;
            case RuntimePlatform.Android: plataform = "android"; break;
            case RuntimePlatform.LinuxPlayer: plataform = "linux"; break;
            case RuntimePlatform.WebGLPlayer: plataform = "web"; break;
        }
        
        // Platforms other than the six listed send no platform field.
        if (string.IsNullOrEmpty(plataform) == false)
        {
            form.AddField("plataform", plataform);
        } 

        using (UnityWebRequest infoRequest = UnityWebRequest.Post(baseURL, form))
        {
            yield return infoRequest.Send();
            
            if (infoRequest.isNetworkError || infoRequest.isHttpError)
            {
                error = true;
                Debug.LogError(infoRequest.error);
            }
            else
            {
                long responseCode = infoRequest.responseCode;
                
                // Any response code other than these two is passed on to the parser.
                if(responseCode == 404 || responseCode == 500)
                {
                    error = true;
                    Debug.LogErrorFormat("HTTP response code {0}", responseCode);
                }
                else
                {
                    // Errors in parsing or localization are logged and lead to the default path
                    // instead of ending the coroutine.
                    try
                    {
                        promo = PromoResponse.FromString(infoRequest.downloadHandler.text);
                        promoloc = promo.GetLocalized();
                    }
                    catch(System.Exception e)
                    {
                        error = true;
                        Debug.LogException(e);
                    }

                    if (error == false)
                    {
                        // A promotion without a link counts as a failure, so the panel never shows
                        // with nothing for Checkout to open.
                        if (string.IsNullOrEmpty(promoloc.link))
                        {
                            error = true;
                            Debug.LogError("Link is null");
                        }
                        else
                        {
                            // The image name from the reply is fetched from the imgs folder under
                            // the same base URL used for the query.
                            string imageURL = baseURL + "/imgs/" + promoloc.image;

                            using (UnityWebRequest imageRequest = UnityWebRequestTexture.GetTexture(imageURL))
                            {
                                yield return imageRequest.Send();

                                if (imageRequest.isNetworkError || imageRequest.isHttpError)
                                {
                                    error = true;
                                    Debug.LogError(imageRequest.error);
                                }
                                else
                                {
                                    image = DownloadHandlerTexture.GetContent(imageRequest);
                                    m_RawImage.texture = image;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        // Failures also wait here, so defaultEvent fires only after DisplayPromoOrDefault and
        // never while loading.
        yield return new WaitUntil(()=>display);

        if (error)
        {
            defaultEvent.Invoke();
        }
        else
        {
            // The headline may contain {0}, which is replaced by the product name; for example,
            // "Try {0} today" becomes "Try My Game today".
            m_Title.text = string.Format(promoloc.headline, Application.productName);

            // An empty body hides the body text object instead of showing a blank area.
            if (string.IsNullOrEmpty(promoloc.body))
            {
                m_Body.gameObject.SetActive(false);
            }
            else
            {
                m_Body.text = promoloc.body;
            }
            
            m_Panel.SetActive(true);
        }
    }
        
    public void Checkout()
    {
        // An exception from opening the link is logged, and the flow still goes on to
        // defaultEvent.
        try
        {
            Application.OpenURL(promoloc.link);
        }  
        catch(System.Exception e)
        {
            Debug.LogException(e);
        }
        
        defaultEvent.Invoke();
    }

    public void Dismiss()
    {
        defaultEvent.Invoke();
    }

    public void DisplayPromoOrDefault()
    {
        display = true;
    }
}

[System.Serializable]
public class PromoResponseLocalized
{
    public string headline;
    public string body;
    public string image;
    public string link;
}

[System.Serializable]
public class PromoResponse
{
    /// <summary>
    /// Holds the fallback headline, body and image plus the platform link, used when the preferred
    /// language has no entry.
    /// </summary>
    private PromoResponseLocalized defaultLocalized = new PromoResponseLocalized();
    public Dictionary<string, string> headline = new Dictionary<string, string>();
    public Dictionary<string, string> body = new Dictionary<string, string>();
    public Dictionary<string, string> image = new Dictionary<string, string>();
    public Dictionary<string, string> links = new Dictionary<string, string>();

    public PromoResponseLocalized GetLocalized()
    {
        PromoResponseLocalized localized = new PromoResponseLocalized();
        string language = Localized.PreferredLanguage;
        
        // Each field falls back on its own, so one result can mix a localized headline with the
        // default image.
        if (headline.TryGetValue(language, out localized.headline) == false)
        {
            localized.headline = defaultLocalized.headline;
        }

        if (body.TryGetValue(language, out localized.body) == false)
        {
            localized.body = defaultLocalized.body;
        }

        if (image.TryGetValue(language, out localized.image) == false)
        {
            localized.image= defaultLocalized.image;
        }

        // The link does not depend on language; FromString already chose it by platform.
        localized.link = defaultLocalized.link;

        return localized;
    }

    public static PromoResponse FromString(string text)
    {
        PromoResponse response = new PromoResponse();
        JSONNode node = JSON.Parse(text);

        LoadDictionary(node["headline"].AsObject, response.headline, out response.defaultLocalized.headline);

        try
        {
            // If the body is missing or fails to load, the default body stays null or empty, which
            // later hides the body text.
            LoadDictionary(node["body"].AsObject, response.body, out response.defaultLocalized.body);
        }
        catch (System.Exception)
        {
            //its ok
        }

        LoadDictionary(node["image"].AsObject, response.image, out response.defaultLocalized.image);

        string platform = null;
        
        switch (Application.platform)
        {
            case RuntimePlatform.OSXPlayer: platform = "mac"; break;
            case RuntimePlatform.WindowsPlayer: platform = "windows"; break;
            case RuntimePlatform.IPhonePlayer: platform = "ios"; break;
            case RuntimePlatform.Android: platform = "android"; break;
            case RuntimePlatform.LinuxPlayer: platform = "linux"; break;
            case RuntimePlatform.WebGLPlayer: platform = "web"; break;
        }

        string linkDefaultValue = null;
        
        // Links are keyed by platform, not language. With {"windows":"A","android":"B"}, a Windows
        // player gets A, a Linux player falls back to the first entry A, and an unlisted platform
        // such as the editor also gets A.
        LoadDictionary(node["links"].AsObject, response.links, out linkDefaultValue);


        if (string.IsNullOrEmpty(platform) == false)
        {
            if (response.links.TryGetValue(platform, out response.defaultLocalized.link) == false)
            {
                response.defaultLocalized.link = linkDefaultValue;
            }
        }
        else
        {
            response.defaultLocalized.link = linkDefaultValue;
        }
        
        return response;
    }

    private static bool LoadDictionary(JSONClass jobject, Dictionary<string, string> target, out string defaultValue)
    {
        // Set first, so the caller's field is empty rather than unassigned on every early return.
        defaultValue  = string.Empty;

        if (jobject == null)
        {
            return false;
        }

        try
        {
            // The first entry in reply order becomes the default, so {"en":"Hi","pt":"Oi"} makes
            // "Hi" the fallback for every other language.
            defaultValue = jobject.FirstOrDefault().Value.Value;

            foreach (var child in jobject)
            {
                // If copying fails partway, the entries already copied stay in the target and
                // false is returned.
                target[child.Key] = child.Value.Value;
            }
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }
}
