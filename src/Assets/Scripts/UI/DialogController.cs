/*
 * A confirmation dialog that shows a message and, when OK is pressed, closes and calls the handler
 * passed to Show.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// 確認ダイアログ
/// </summary>
public class DialogController : UIPanelController
{
    public static DialogController Singleton;

    public Text MessageText;

    private EventHandler onOk;

    void Awake()
    {
        // Singleton points to the last instance to wake.
        Singleton = this;
    }

    public void Show(string message, EventHandler onOk)
    {
        MessageText.text = message;
        this.onOk = onOk;
        Show();
    }

    // Dialog : OkButton : OnClick Event Process
    public void OnOkButtonClick()
    {
        Close();
        onOk(this, EventArgs.Empty);
    }
}
