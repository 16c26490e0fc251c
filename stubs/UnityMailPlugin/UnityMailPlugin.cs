// Stands in for the native mail form plug-in: on a device it opens the mail app with a filled form.
// Here there is no mail app: CanSendMail says whether one is set up (no, unless code says otherwise), the
// form shown is kept, and the user's answer comes when Respond is called.
using System;
using UnityEngine;

public interface IUnityMailSetting
{
    string To { get; }
    string Subject { get; }
    string Body { get; }
}

public class UnityMailPlugin : MonoBehaviour
{
    public enum SendMailResultType { Sent, Saved, Cancelled, Failed }

    /// <summary>Whether this device has a mail account the form could use.</summary>
    public static bool mailAvailable;

    /// <summary>The form most recently shown.</summary>
    public static MailForm lastForm;

    public class MailForm
    {
        public string to;
        public string subject;
        public string body;
        public bool isHtml;
        public string[] attachments;
    }

    public Action onDestroy;
    Action<SendMailResultType> callback;

    public static UnityMailPlugin Create()
    {
        GameObject go = new GameObject("UnityMailPlugin");
        DontDestroyOnLoad(go);
        return go.AddComponent<UnityMailPlugin>();
    }

    public bool CanSendMail()
    {
        return mailAvailable;
    }

    public void RegisterOnCallback(Action<SendMailResultType> onResult)
    {
        callback = onResult;
    }

    public void ShowMailForm(IUnityMailSetting setting, bool isHtml, string[] attachments, int attachmentCount)
    {
        string[] files = new string[Math.Min(attachmentCount, attachments != null ? attachments.Length : 0)];
        if (files.Length > 0) Array.Copy(attachments, files, files.Length);
        lastForm = new MailForm
        {
            to = setting != null ? setting.To : null,
            subject = setting != null ? setting.Subject : null,
            body = setting != null ? setting.Body : null,
            isHtml = isHtml,
            attachments = files,
        };
    }

    /// <summary>The user finishes with the form: the registered callback gets the result.</summary>
    public void Respond(SendMailResultType result)
    {
        if (callback != null) callback(result);
    }

    public void DestoryMailer()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (onDestroy != null) onDestroy();
    }
}
