using System.Net;
using System.Net.Mail;
using UnityEngine;

/// <summary>
/// Sends the addresses kept by the demo's end screen (EndDemoHandler) in one mail. The mail server
/// and the addresses are settings.
/// </summary>
public static class MonoGmail
{
    public static string SmtpHost = "smtp.gmail.com";
    public static int SmtpPort = 587;
    public static bool EnableSsl = true;
    /// <summary>
    /// Null sends without authentication.
    /// </summary>
    public static NetworkCredential Credentials;
    public static string From = "demo@example.com";
    public static string To = "demo@example.com";

    /// <summary>
    /// Nothing is sent while no address is kept.
    /// </summary>
    public static void SendDemoMails()
    {
        string mails = EndDemoHandler.LoadMails();
        if (string.IsNullOrEmpty(mails))
        {
            Debug.Log("[MonoGmail] No demo mail to send");
            return;
        }

        using (var message = new MailMessage(From, To, "Demo mails", mails))
        using (var client = new SmtpClient(SmtpHost, SmtpPort))
        {
            client.EnableSsl = EnableSsl;
            client.Credentials = Credentials;
            client.Send(message);
        }

        Debug.Log("[MonoGmail] Demo mails sent to " + To);
    }
}
