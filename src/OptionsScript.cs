/*
 * Opens one options window from the "Options" prefab in Resources when the wired button is
 * clicked, loading the prefab only once and keeping the instance in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsScript : MonoBehaviour
{
    private static GameObject optionsPrefab = null;
    private static GameObject optionsInstance;
    [SerializeField]
    private Button m_Button;


	// Use this for initialization
	void Start ()
    {

        if( m_Button )
            m_Button.onClick.AddListener( Open );
	}

    void Reset()
    {
        m_Button = GetComponent<Button>();
    }
    #region static methods

    public static void Open()
    {
        if ( !optionsPrefab )
            optionsPrefab = Resources.Load<GameObject>( "Options" );

        // A destroyed window counts as false here, so closing it lets Open create a fresh one.
        if ( optionsInstance )
            return;

        optionsInstance = Instantiate<GameObject>( optionsPrefab );
    }
    #endregion


}
