// Stands in for HigLabo.Net.Smtp: SmtpClient sends an SmtpMessage through System.Net.Mail to the configured host and port (STARTTLS when TLS/SSL is asked for).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using HigLabo.Net.Mail;
using SysMail = System.Net.Mail;

namespace HigLabo.Net.Smtp
{
    public enum SmtpAuthenticateMode { None, Auto }

    public enum SendMailResultState
    {
        Success = 0,
        FailureServerConnectionFailure = 1,
        FailureAuthenticationFailure = 2,
        FailureTransportSecurity = 3,
        FailureSenderRefused = 4,
        InvalidRecipientsOnly = 5,
        FailureServerTimeout = 7,
        FailureServerProtocolError = 8,
        FailureSendProcessFailed = 9
    }

    public class SendMailResult
    {
        public SendMailResult(SendMailResultState state, Exception exception = null) { State = state; Exception = exception; }
        public SendMailResultState State { get; }
        public Exception Exception { get; }
        public bool SendSuccessful { get { return State == SendMailResultState.Success; } }
    }

    public class SmtpMessage
    {
        public MailAddress From { get; set; }
        public List<MailAddress> To { get; } = new List<MailAddress>();
        public List<MailAddress> Cc { get; } = new List<MailAddress>();
        public string Subject { get; set; }
        public string BodyText { get; set; }
        public MailPriority Priority { get; set; } = MailPriority.Normal;
        public Encoding HeaderEncoding { get; set; } = Encoding.UTF8;
        public Encoding ContentEncoding { get; set; } = Encoding.UTF8;
        public TransferEncoding HeaderTransferEncoding { get; set; } = TransferEncoding.Base64;
        public TransferEncoding ContentTransferEncoding { get; set; } = TransferEncoding.Base64;
    }

    public class SmtpClient
    {
        public SmtpClient(string serverName) { ServerName = serverName; }

        public string ServerName { get; set; }
        public int Port { get; set; } = 25;
        public int ReceiveTimeout { get; set; } = 100000;
        public bool EnableSsl { get; set; }
        public bool EnableTls { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public SmtpAuthenticateMode AuthenticateMode { get; set; } = SmtpAuthenticateMode.Auto;

        public SendMailResult SendMail(SmtpMessage message)
        {
            SysMail.MailMessage mail;
            try
            {
                mail = new SysMail.MailMessage { From = new SysMail.MailAddress(message.From?.Value ?? "") };
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                return new SendMailResult(SendMailResultState.FailureSenderRefused, ex);
            }
            using (mail)
            using (var client = new SysMail.SmtpClient(ServerName, Port))
            {
                try
                {
                    foreach (var address in message.To)
                        mail.To.Add(new SysMail.MailAddress(address.Value));
                    foreach (var address in message.Cc)
                        mail.CC.Add(new SysMail.MailAddress(address.Value));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
                {
                    return new SendMailResult(SendMailResultState.InvalidRecipientsOnly, ex);
                }
                mail.Subject = message.Subject;
                mail.SubjectEncoding = message.HeaderEncoding;
                mail.HeadersEncoding = message.HeaderEncoding;
                mail.Body = message.BodyText;
                mail.BodyEncoding = message.ContentEncoding;
                if (message.ContentTransferEncoding != TransferEncoding.Base64)
                    mail.BodyTransferEncoding = ToNet(message.ContentTransferEncoding);
                mail.Priority = message.Priority == MailPriority.High ? SysMail.MailPriority.High
                    : message.Priority == MailPriority.Low ? SysMail.MailPriority.Low : SysMail.MailPriority.Normal;

                client.DeliveryMethod = SysMail.SmtpDeliveryMethod.Network;
                client.EnableSsl = EnableSsl || EnableTls;
                client.Timeout = ReceiveTimeout;
                client.UseDefaultCredentials = false;
                if (AuthenticateMode != SmtpAuthenticateMode.None && !string.IsNullOrEmpty(UserName))
                    client.Credentials = new NetworkCredential(UserName, Password);
                try
                {
                    client.Send(mail);
                    return new SendMailResult(SendMailResultState.Success);
                }
                catch (SysMail.SmtpFailedRecipientException ex)
                {
                    return new SendMailResult(SendMailResultState.InvalidRecipientsOnly, ex);
                }
                catch (SysMail.SmtpException ex)
                {
                    return new SendMailResult(StateOf(ex), ex);
                }
                catch (InvalidOperationException ex)
                {
                    return new SendMailResult(SendMailResultState.FailureSendProcessFailed, ex);
                }
            }
        }

        private static System.Net.Mime.TransferEncoding ToNet(TransferEncoding encoding)
        {
            switch (encoding)
            {
                case TransferEncoding.SevenBit: return System.Net.Mime.TransferEncoding.SevenBit;
                case TransferEncoding.EightBit: return System.Net.Mime.TransferEncoding.EightBit;
                default: return System.Net.Mime.TransferEncoding.QuotedPrintable;
            }
        }

        private static SendMailResultState StateOf(SysMail.SmtpException ex)
        {
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                if (inner is AuthenticationException)
                    return SendMailResultState.FailureTransportSecurity;
                if (inner is SocketException || inner is IOException || inner is WebException)
                    return SendMailResultState.FailureServerConnectionFailure;
            }
            switch ((int)ex.StatusCode)
            {
                case 421: return SendMailResultState.FailureServerConnectionFailure;
                case 454: case 530: case 534: case 535: return SendMailResultState.FailureAuthenticationFailure;
                case 500: case 501: case 502: case 503: case 504: return SendMailResultState.FailureServerProtocolError;
                case 553: case 555: return SendMailResultState.FailureSenderRefused;
                case -1: return ex.InnerException == null ? SendMailResultState.FailureServerTimeout : SendMailResultState.FailureSendProcessFailed;
                default: return SendMailResultState.FailureSendProcessFailed;
            }
        }
    }
}
