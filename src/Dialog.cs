/*
 * OpenDialog creates the object with title and body texts and two button children, and wires each
 * button to Answer with its fixed result. The chained setters then fill in the four texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A two-button question built in code. The left button answers true, the right false; either
/// closes the dialog.
/// </summary>
public class Dialog : MonoBehaviour
{
    Text m_Title;
    Text m_Body;
    Text m_Left;
    Text m_Right;
    Action<bool> m_OnAnswer;

    public static Dialog OpenDialog(Action<bool> onAnswer)
    {
        var dialog = new GameObject("Dialog").AddComponent<Dialog>();
        dialog.m_OnAnswer = onAnswer;
        dialog.m_Title = dialog.AddText("Title", dialog.transform);
        dialog.m_Body = dialog.AddText("Body", dialog.transform);
        dialog.m_Left = dialog.AddButton("Left", true);
        dialog.m_Right = dialog.AddButton("Right", false);
        return dialog;
    }

    public Dialog SetTitleText(string text) { m_Title.text = text; return this; }
    public Dialog SetBodyText(string text) { m_Body.text = text; return this; }
    public Dialog SetLeftText(string text) { m_Left.text = text; return this; }
    public Dialog SetRightText(string text) { m_Right.text = text; return this; }

    Text AddText(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<Text>();
    }

    Text AddButton(string name, bool answer)
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform, false);
        // The lambda captures this call's answer argument, so each button keeps its own value.
        go.AddComponent<Button>().onClick.AddListener(() => Answer(answer));
        // The Text returned is the button's label child, which SetLeftText and SetRightText
        // change.
        return AddText("Text", go.transform);
    }

    /// <summary>
    /// Only the first answer counts.
    /// </summary>
    void Answer(bool answer)
    {
        // The field is cleared before the callback runs, so a second click, or a click made from
        // inside the callback, stops at the null check.
        var onAnswer = m_OnAnswer;
        m_OnAnswer = null;
        if (onAnswer == null)
            return;
        // Unity's Destroy takes effect at the end of the frame, so the callback still sees a live
        // object.
        Destroy(gameObject);
        onAnswer(answer);
    }
}
