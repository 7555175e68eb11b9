/*
 * Turns a call-log event into an email: a text template from the settings is filled with call and
 * contact details and sent over SMTP through the HigLabo client. Initialize loads the settings
 * into a field that ProcessEvent reads, so it must run before any event is handled. ProcessEvent
 * filters calls by the settings and hands the caller and recipient data to SendMail. SendMail
 * fills the subject and body through createMessageBody, configures the client and message, and
 * sends either on the thread pool or directly through asendMail. GetSendMailResultMessage turns a
 * failed send state into localized text for the test-mail exception and for the background error
 * box.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

using NLog;

using HigLabo.Net.Mail;
using HigLabo.Net.Smtp;

using Holders;

using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared.Cache;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Modules
{
    /// <summary>
    /// Module that mails call-log entries and can send a test message built from sample contact
    /// data.
    /// </summary>
    public class SendMailModule : IModule, IDisposable
    {
        #region Class members

        /// <summary>
        /// The logger name comes from a resource string rather than from the type name.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(ResourceStrings.GetString(34295));

        /// <summary>
        /// Filled by Initialize and read by ProcessEvent, so events handled before Initialize find
        /// it unset; SendTestEmail takes its own settings and does not read this field.
        /// </summary>
        private SendMailSettings sendMailSettings;

        #endregion

        #region Private methods

        /// <summary>
        /// Rereads the whole device list on every call; true only when a device has exactly this
        /// name and the Android type.
        /// </summary>
        private bool isMobile(string deviceName)
        {
            return DeviceManager.ReadDevices().Any(d => d.Name == deviceName && d.Type == DeviceType.Android);
        }

        /// <summary>
        /// Applied to both the subject and the body, so either template may contain any
        /// placeholder. Each Replace runs over the result of the one before, in the order written.
        /// A null contact removes that side's eight placeholders instead of filling them, so no raw
        /// tokens reach the mail.
        /// </summary>
        private string createMessageBody(string body, string deviceName, PhoneNumber callerPhoneNumber, PhoneNumber recipientPhoneNumber, Contact callerContact, Contact recipientContact, TimeSpan callDuration)
        {
            string messageBody = body;
            // The time is taken when the mail is built, not when the call took place, and uses the
            // current culture's default format.
            messageBody = messageBody.Replace(ResourceStrings.GetString(32134), DateTime.Now.ToString());
            // Uses the default TimeSpan format, so a duration of 30 seconds becomes "00:00:30".
            messageBody = messageBody.Replace(ResourceStrings.GetString(32147), callDuration.ToString());
            // Both phone number arguments are dereferenced, so neither may be null, even when the
            // matching contact is null.
            messageBody = messageBody.Replace(ResourceStrings.GetString(32168), callerPhoneNumber.Number);
            messageBody = messageBody.Replace(ResourceStrings.GetString(32195), recipientPhoneNumber.Number);
            messageBody = messageBody.Replace(ResourceStrings.GetString(32218), deviceName);

            // callerContact
            if (callerContact != null)
            {
                messageBody = messageBody.Replace(ResourceStrings.GetString(32241), callerContact.FullName);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32270), callerContact.CompanyName);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32295), callerContact.Department);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32328), callerContact.Title);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32359), callerContact.Street);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32386), callerContact.City);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32415), callerContact.Country);

                // Builds one line per phone number: the number type, a separator string and the
                // number, each line ending in a newline. Two numbers give two lines; a contact
                // with no numbers gives an empty string.
                string callerPhoneNumbers = string.Empty;
                foreach (var p in callerContact.PhoneNumbers)
                {
                    callerPhoneNumbers = callerPhoneNumbers + p.NumberType + ResourceStrings.GetString(30972) + p.Number + Environment.NewLine;
                }
                messageBody = messageBody.Replace(ResourceStrings.GetString(32438), callerPhoneNumbers);
            }
            else
            {
                // Without a caller contact, the seven field placeholders and the phone-list
                // placeholder are all cleared.
                messageBody = messageBody.Replace(ResourceStrings.GetString(32241), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32270), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32295), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32328), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32359), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32386), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32415), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32438), string.Empty);
            }

            // recipientContact
            if (recipientContact != null)
            {
                // Same steps as the caller block, using the recipient's own placeholder set.
                messageBody = messageBody.Replace(ResourceStrings.GetString(32467), recipientContact.FullName);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32492), recipientContact.CompanyName);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32513), recipientContact.Department);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32542), recipientContact.Title);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32569), recipientContact.Street);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32592), recipientContact.City);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32617), recipientContact.Country);

                // The recipient's phone list is built the same way as the caller's, with the same
                // separator.
                string recipientPhoneNumbers = string.Empty;
                foreach (var p in recipientContact.PhoneNumbers)
                {
                    recipientPhoneNumbers = recipientPhoneNumbers + p.NumberType + ResourceStrings.GetString(30972) + p.Number + Environment.NewLine;
                }
                messageBody = messageBody.Replace(ResourceStrings.GetString(32636), recipientPhoneNumbers);
            }
            else
            {
                // Without a recipient contact, its eight placeholders are cleared as well.
                messageBody = messageBody.Replace(ResourceStrings.GetString(32467), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32492), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32513), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32542), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32569), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32592), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32617), string.Empty);
                messageBody = messageBody.Replace(ResourceStrings.GetString(32636), string.Empty);
            }

            return messageBody;
        }

        #endregion

        #region IModule Members

        /// <summary>
        /// Loads the stored send-mail settings from the configuration manager into the field that
        /// ProcessEvent uses.
        /// </summary>
        public void Initialize()
        {
            sendMailSettings = zalnomex.CallIt.Configuration.ConfigurationManager.Current.GetSetting<SendMailSettings>();
        }

        /// <summary>
        /// Sends a sample mail with the given settings, which need not be saved yet, and reports
        /// failure by throwing an exception whose message is the localized state text.
        /// </summary>
        public void SendTestEmail(SendMailSettings sendMailSettings)
        {
            // One sample contact serves as both caller and recipient; most of its fields are
            // filled from a LocString key and default text converted to string.
            Contact c = new Contact()
            {
                FirstName = (string)new LocString { Key = ResourceStrings.GetString(32661), DefaultText = ResourceStrings.GetString(32674) },
                LastName = (string)new LocString { Key = ResourceStrings.GetString(32693), DefaultText = ResourceStrings.GetString(32716) },
                CompanyName = (string)new LocString { Key = ResourceStrings.GetString(32741), DefaultText = ResourceStrings.GetString(32764) },
                Department = (string)new LocString { Key = ResourceStrings.GetString(32781), DefaultText = ResourceStrings.GetString(32788) },
                Title = (string)new LocString { Key = ResourceStrings.GetString(32797), DefaultText = ResourceStrings.GetString(32818) },
                Email = ResourceStrings.GetString(12620),
                Street = (string)new LocString { Key = ResourceStrings.GetString(32825), DefaultText = ResourceStrings.GetString(32856) },
                City = (string)new LocString { Key = ResourceStrings.GetString(32883), DefaultText = ResourceStrings.GetString(32892) },
                Country = ResourceStrings.GetString(32899)
            };
            // The contact's only phone number is added here and then used as both the caller and
            // the recipient number.
            c.PhoneNumbers.Add(new PhoneNumber { Number = ResourceStrings.GetString(32910) });
            PhoneNumber phoneNumber = c.PhoneNumbers.First();
            // Sent with async false, so the call waits for the send and always gets a result back.
            var result = SendMail(phoneNumber, c, phoneNumber, c, ResourceStrings.GetString(20590), TimeSpan.FromSeconds(30), sendMailSettings, false);
            if (!result.SendSuccessful)
            {
                throw new Exception(GetSendMailResultMessage(result.State));
            }
        }

        /// <summary>
        /// Maps a send state to a localized message. States 1, 7 and 8 share one message and states
        /// 2 and 3 share another. A value outside 0 to 9 reaches the default branch and throws.
        /// </summary>
        private string GetSendMailResultMessage(SendMailResultState state)
        {
            switch (state)
            {
                case (SendMailResultState)0:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(32931), DefaultText = ResourceStrings.GetString(33061), Text = ResourceStrings.GetString(33061) };
                        return (string)m;
                    }
                case (SendMailResultState)1:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33146), DefaultText = ResourceStrings.GetString(33225), Text = ResourceStrings.GetString(33225) };
                        return (string)m;
                    }
                case (SendMailResultState)2:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33276), DefaultText = ResourceStrings.GetString(33412), Text = ResourceStrings.GetString(33412) };
                        return (string)m;
                    }
                case (SendMailResultState)3:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33276), DefaultText = ResourceStrings.GetString(33412), Text = ResourceStrings.GetString(33412) };
                        return (string)m;
                    }
                case (SendMailResultState)4:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33527), DefaultText = ResourceStrings.GetString(33606), Text = ResourceStrings.GetString(33606) };
                        return (string)m;
                    }
                case (SendMailResultState)5:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33667), DefaultText = ResourceStrings.GetString(33734), Text = ResourceStrings.GetString(33734) };
                        return (string)m;
                    }
                case (SendMailResultState)6:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33803), DefaultText = ResourceStrings.GetString(33874), Text = ResourceStrings.GetString(33874) };
                        return (string)m;
                    }
                case (SendMailResultState)7:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33146), DefaultText = ResourceStrings.GetString(33225), Text = ResourceStrings.GetString(33225) };
                        return (string)m;
                    }
                case (SendMailResultState)8:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33146), DefaultText = ResourceStrings.GetString(33225), Text = ResourceStrings.GetString(33225) };
                        return (string)m;
                    }
                case (SendMailResultState)9:
                    {
                        LocString m = new LocString { Key = ResourceStrings.GetString(33953), DefaultText = ResourceStrings.GetString(34030), Text = ResourceStrings.GetString(34030) };
                        return (string)m;
                    }
                default:
                        // Reached for any state value without its own case.
                        throw new Exception(ResourceStrings.GetString(34095));
            }
        }

        /// <summary>
        /// Sends an email message to a SMTP server for delivery.
        /// </summary>
        private SendMailResult SendMail(PhoneNumber callerPhoneNumber, Contact callerContact, PhoneNumber recipientPhoneNumber, Contact recipientContact, string deviceName, TimeSpan callDuration, SendMailSettings sendMailSettings, bool async)
        {
            // Checks IsTraceEnabled first so the resource string is only looked up when trace
            // output is on.
            if (logger.IsTraceEnabled)
            {
                logger.Trace(ResourceStrings.GetString(34106));
            }

            string subject = createMessageBody(sendMailSettings.Subject, deviceName, callerPhoneNumber, recipientPhoneNumber, callerContact, recipientContact, callDuration);
            string body = createMessageBody(sendMailSettings.Body, deviceName, callerPhoneNumber, recipientPhoneNumber, callerContact, recipientContact, callDuration);
            // Removes every occurrence of two resource strings from the subject. The first of them
            // is also the string that body newlines are turned into further down.
            if (!string.IsNullOrEmpty(subject))
            {
                subject = subject.Replace(ResourceStrings.GetString(30219), "").Replace(ResourceStrings.GetString(30227), "");
            }

            // hold the SmtpClient before creating the SmtpMessage so we are able to adjust the port
            SmtpClient smtpClient = new SmtpClient(sendMailSettings.Host);
            // The receive timeout is fixed here and not taken from the settings.
            smtpClient.ReceiveTimeout = 10000;
            smtpClient.Port = sendMailSettings.Port;

            SmtpMessage smtpMessage;
            // None, TLS and SSL share one branch that builds and sends the message. Any other
            // Security value goes to the default branch, which throws with that value in the text.
            switch (sendMailSettings.Security)
            {
                case SmtpSecurity.None:
                case SmtpSecurity.TLS:
                case SmtpSecurity.SSL:
                    // TLS sets EnableTls, SSL sets EnableSsl, and None leaves both as the client
                    // sets them.
                    if (sendMailSettings.Security == SmtpSecurity.TLS)
                    {
                        smtpClient.EnableTls = true;
                    }
                    else if (sendMailSettings.Security == SmtpSecurity.SSL)
                    {
                        smtpClient.EnableSsl = true;
                    }
                    // Credentials are set only when IsAuthenticationRequired is on. Otherwise
                    // AuthenticateMode.None means no login is attempted.
                    if (sendMailSettings.IsAuthenticationRequired)
                    {
                        smtpClient.UserName = sendMailSettings.Username;
                        smtpClient.Password = sendMailSettings.Password;
                        smtpClient.AuthenticateMode = SmtpAuthenticateMode.Auto;
                    }
                    else
                    {
                        smtpClient.AuthenticateMode = SmtpAuthenticateMode.None;
                    }

                    smtpMessage = new SmtpMessage();

                    // Headers and content are UTF-8 with Base64 transfer encoding, so non-ASCII
                    // contact names and template text can be sent.
                    smtpMessage.HeaderTransferEncoding = TransferEncoding.Base64;
                    smtpMessage.HeaderEncoding = Encoding.UTF8;
                    smtpMessage.ContentEncoding = Encoding.UTF8;
                    smtpMessage.ContentTransferEncoding = TransferEncoding.Base64;

                    // High priority is set only when MarkAsImportantIfCallIsAnsweredByAnswerMachine is on and the device is a known
                    // Android device. Otherwise the message keeps the default priority.
                    if (sendMailSettings.MarkAsImportantIfCallIsAnsweredByAnswerMachine == true)
                    {
                        // This rereads the device list, so the check follows the current device
                        // configuration for the named device.
                        if (isMobile(deviceName))
                        {
                            smtpMessage.Priority = MailPriority.High;
                        }
                    }

                    // The sender address is taken as written in the settings and wrapped in a
                    // MailAddress.
                    smtpMessage.From = new MailAddress(sendMailSettings.From);

                    // A null To list is treated as an empty string. The list is split on
                    // semicolons, each piece becoming one recipient, so "a@x;b@y" gives two
                    // recipients.
                    string to = sendMailSettings.To ?? string.Empty;
                    foreach (string add in to.Split(';'))
                    {
                        smtpMessage.To.Add(new MailAddress(add));
                    }

                    smtpMessage.Subject = subject;
                    // Body newlines are swapped for the same resource string that is removed from
                    // the subject.
                    smtpMessage.BodyText = body.Replace(Environment.NewLine, ResourceStrings.GetString(30219));

                    // The async path queues the send on a thread pool thread, which captures the
                    // message and client built here. It returns null at once, so the caller never
                    // sees the outcome. A failure is instead shown in a message box from that
                    // worker thread, with the localized state text formatted into a template.
                    if (async)
                    {
                        ThreadPool.QueueUserWorkItem(state =>
                        {
                            var rs = asendMail(smtpMessage, smtpClient);
                            if (!rs.SendSuccessful)
                            {
                                LocString m = new LocString { Key = ResourceStrings.GetString(124264), DefaultText = ResourceStrings.GetString(124500), Text = ResourceStrings.GetString(124500) };
                                string text = m.Format(GetSendMailResultMessage(rs.State));
                                LocString caption = new LocString { Key = ResourceStrings.GetString(124682), DefaultText = ResourceStrings.GetString(124755), Text = ResourceStrings.GetString(124755) };

                                MessageBox.Show(text, (string)caption);
                            }
                        });
                        return null;
                    }
                    else
                    {
                        // The synchronous path returns the client's result, which SendTestEmail
                        // checks.
                        return asendMail(smtpMessage, smtpClient);
                    }
                default:
                    // Names the unhandled Security value in the exception text.
                    throw new Exception(String.Format(ResourceStrings.GetString(34165), sendMailSettings.Security));
            }
        }

        /// <summary>
        /// Sends on the calling thread and returns the client's result unchanged. Failed sends are
        /// also logged at error level with their state.
        /// </summary>
        private SendMailResult asendMail(SmtpMessage message, SmtpClient client)
        {
            var rs = client.SendMail(message);
            if (!rs.SendSuccessful)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Log(NLog.LogLevel.Error, ResourceStrings.GetString(34246), rs.State);
                }
            }
            return rs;
        }

        /// <summary>
        /// Only call-log events are accepted; ProcessEvent depends on this, because its cast would
        /// fail for any other event type.
        /// </summary>
        public bool CanProcessEvent(zalnomex.CallIt.Device.Manager.PhoneEvent @event)
        {
            return @event is CallLogEvent;
        }

        /// <summary>
        /// Stops early when mailing is turned off or the call's answered or missed kind is not
        /// selected. For example, an answered call with HandleAnswered off returns without sending.
        /// </summary>
        public void ProcessEvent(zalnomex.CallIt.Device.Manager.PhoneEvent @event)
        {
            CallLog callLog = ((CallLogEvent)@event).CallLog;
            // Answered and missed calls are mailed as HandleAnswered and HandleMissed choose.
            if (!sendMailSettings.IsEnabled || !(callLog.IsAnswered ? sendMailSettings.HandleAnswered : sendMailSettings.HandleMissed))
            {
                return;
            }

            // On an incoming call the contact belongs to the caller side; on any other direction
            // it belongs to the recipient side. FromNumber is always the caller and ToNumber
            // always the recipient. Duration is read as seconds, and the send runs in the
            // background with the module's own settings.
            bool incoming = callLog.Direction == CallDirection.Incoming;
            SendMail(new PhoneNumber { Number = callLog.FromNumber }, incoming ? callLog.Contact : null, new PhoneNumber { Number = callLog.ToNumber }, incoming ? null : callLog.Contact, callLog.DeviceName, TimeSpan.FromSeconds(callLog.Duration), sendMailSettings, true);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            
        }

        #endregion

    }
}
