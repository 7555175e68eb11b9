/*
 * Turns telephone call events into e-mail notifications sent over SMTP with HigLabo. SendMail runs
 * the configured subject and body templates through ReplaceReservedWords, which swaps reserved
 * placeholders for call time, duration, numbers, call state and caller or called contact fields.
 * It then builds an SmtpClient and SmtpMessage from the SendMailSettings and sends through
 * LogSendMailResult, which logs failures. Sending either runs on a thread-pool worker that reports
 * failure in a message box, or runs synchronously and returns the result, as SendTestEmail does
 * with a sample contact so it can raise a localized exception. CanProcessEvent accepts only
 * CallLogEvent instances.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using HigLabo.Net.Mail;
using HigLabo.Net.Smtp;
using InstanceHolders;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Modules
{
    /// <summary>
    /// Module to send incoming calls via e-mail. 
    /// </summary>
    public class SendMailModule : IModule, IDisposable
    {
        #region Fields

        /// <summary>
        /// Static, so every instance of the module writes to the same named logger; the name is
        /// read from embedded resources.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetLogger(EmbeddedStringReader.ReadString(35969));
        /// <summary>
        /// Holds the settings loaded by Initialize; SendTestEmail and SendMail instead use the
        /// settings object passed to them.
        /// </summary>
        private SendMailSettings _sendMailSettings;

        #endregion

        #region Initialization

        /// <summary>
        /// Must run before anything reads _sendMailSettings, since the field stays null until then.
        /// </summary>
        public void Initialize()
        {
            _sendMailSettings = CallitConfiguration.GetConfiguration().GetSetting<SendMailSettings>();
        }

        /// <summary>
        /// Sends a test e-mail.
        /// </summary>
        public void SendTestEmail(SendMailSettings sendMailSettings)
        {
            // Builds a sample contact whose text fields are localized strings, so every contact
            // placeholder in the template gets a visible value during a test.
            var contact = new Contact();
            contact.Categories = new LocString { Key = EmbeddedStringReader.ReadString(32759), Default = EmbeddedStringReader.ReadString(32772) };
            contact.LastName = new LocString { Key = EmbeddedStringReader.ReadString(32791), Default = EmbeddedStringReader.ReadString(32814) };
            contact.CompanyName = new LocString { Key = EmbeddedStringReader.ReadString(32839), Default = EmbeddedStringReader.ReadString(32862) };
            contact.FirstName = new LocString { Key = EmbeddedStringReader.ReadString(32879), Default = EmbeddedStringReader.ReadString(32886) };
            contact.Department = new LocString { Key = EmbeddedStringReader.ReadString(32895), Default = EmbeddedStringReader.ReadString(32916) };
            contact.CustomerNumber = EmbeddedStringReader.ReadString(12697);
            contact.Title = new LocString { Key = EmbeddedStringReader.ReadString(32923), Default = EmbeddedStringReader.ReadString(32954) };
            contact.Remarks = new LocString { Key = EmbeddedStringReader.ReadString(32981), Default = EmbeddedStringReader.ReadString(32990) };
            contact.Email = EmbeddedStringReader.ReadString(32997);
            contact.Street = EmbeddedStringReader.ReadString(33008);
            // Street, zip code, city, country, homepage and the five custom fields all read the
            // same embedded string, so they share one value.
            contact.ZipCode = EmbeddedStringReader.ReadString(33008);
            contact.City = EmbeddedStringReader.ReadString(33008);
            contact.Country = EmbeddedStringReader.ReadString(33008);
            contact.Homepage = EmbeddedStringReader.ReadString(33008);
            contact.Custom1 = EmbeddedStringReader.ReadString(33008);
            contact.Custom2 = EmbeddedStringReader.ReadString(33008);
            contact.Custom3 = EmbeddedStringReader.ReadString(33008);
            contact.Custom4 = EmbeddedStringReader.ReadString(33008);
            contact.Custom5 = EmbeddedStringReader.ReadString(33008);

            // Falls back to an empty number if the new contact has no phone numbers.
            var phoneNumber = contact.PhoneNumbers.FirstOrDefault() ?? new PhoneNumber();
            // The same number and contact fill both the caller and called placeholders. The state
            // is the literal text "LogState.Incoming", and the duration of 1 h 16 min 13 s renders
            // through TimeSpan.ToString as "01:16:13". Passing false makes SendMail send
            // synchronously and return a result instead of null.
            var sendMailResult = SendMail(phoneNumber, contact, phoneNumber, contact,
                "LogState.Incoming", new TimeSpan(1, 16, 13), sendMailSettings, false);

            // A failed test send surfaces as an exception whose message is the localized text for
            // the failure state, so the caller can show why the settings did not work.
            if (!sendMailResult.SendSuccessful)
            {
                // sending failed!
                throw new Exception(MapSendMailResultToString(sendMailResult.State));
            }
        }

        /// <summary>
        /// Maps a send mail result to a string according to the language file.
        /// </summary>
        /// <param name="state">The state of the result of sending a mail.</param>
        /// <returns>Returns the localized string.</returns>
        private string MapSendMailResultToString(SendMailResultState state)
        {
            // Several states share one text: FailureSenderRefused, UnknownError and
            // InvalidRecipientsOnly read the same key and default, as do FailureSendProcessFailed
            // and FailureServerConnectionFailure. Any state without a case reaches the default
            // branch and throws.
            switch(state)
            {
                case SendMailResultState.FailureAuthenticationFailure:
                    return new LocString { Key = EmbeddedStringReader.ReadString(34664), Default = EmbeddedStringReader.ReadString(34794), Fallback = EmbeddedStringReader.ReadString(34794) };
                case SendMailResultState.FailureSenderRefused:
                    return new LocString { Key = EmbeddedStringReader.ReadString(34879), Default = EmbeddedStringReader.ReadString(34958), Fallback = EmbeddedStringReader.ReadString(34958) };
                case SendMailResultState.FailureSendProcessFailed:
                    return new LocString { Key = EmbeddedStringReader.ReadString(35009), Default = EmbeddedStringReader.ReadString(35145), Fallback = EmbeddedStringReader.ReadString(35145) };
                case SendMailResultState.FailureServerConnectionFailure:
                    return new LocString { Key = EmbeddedStringReader.ReadString(35009), Default = EmbeddedStringReader.ReadString(35145), Fallback = EmbeddedStringReader.ReadString(35145) };
                case SendMailResultState.FailureServerProtocolError:
                    return new LocString { Key = EmbeddedStringReader.ReadString(35260), Default = EmbeddedStringReader.ReadString(35339), Fallback = EmbeddedStringReader.ReadString(35339) };
                case SendMailResultState.FailureServerTimeout:
                    return new LocString { Key = EmbeddedStringReader.ReadString(35400), Default = EmbeddedStringReader.ReadString(35467), Fallback = EmbeddedStringReader.ReadString(35467) };
                case SendMailResultState.FailureTransportSecurity:
                    return new LocString { Key = EmbeddedStringReader.ReadString(35536), Default = EmbeddedStringReader.ReadString(35607), Fallback = EmbeddedStringReader.ReadString(35607) };
                case SendMailResultState.UnknownError:
                    return new LocString { Key = EmbeddedStringReader.ReadString(34879), Default = EmbeddedStringReader.ReadString(34958), Fallback = EmbeddedStringReader.ReadString(34958) };
                case SendMailResultState.InvalidRecipientsOnly:
                    return new LocString { Key = EmbeddedStringReader.ReadString(34879), Default = EmbeddedStringReader.ReadString(34958), Fallback = EmbeddedStringReader.ReadString(34958) };
                case SendMailResultState.BothSpamAndVirus:
                    return new LocString { Key = EmbeddedStringReader.ReadString(35686), Default = EmbeddedStringReader.ReadString(35763), Fallback = EmbeddedStringReader.ReadString(35763) };
                default:
                    throw new Exception("Unknown send mail state.");
            }
        }

        /// <summary>
        /// True when DeviceManager lists a device whose Id equals the given string and whose type
        /// is Tapi; false for an empty device list.
        /// </summary>
        private bool IsMatchingDevice(string deviceId)
        {
            return DeviceManager.Instance.Devices.Any(device => device.Id == deviceId && device.Type == DeviceType.Tapi);
        }

        /// <summary>
        /// Placeholders are replaced one after another on the running text, each with
        /// string.Replace, so every occurrence of a placeholder is replaced, not only the first.
        /// </summary>
        private string ReplaceReservedWords(string template, string callState,
            PhoneNumber callerPhoneNumber, PhoneNumber calledPhoneNumber,
            Contact callerContact, Contact calledContact, TimeSpan duration)
        {
            var text = template;
            // DateTime.Now is the local time at the moment of replacement, formatted with the
            // current culture, not the time the call happened.
            text = text.Replace(EmbeddedStringReader.ReadString(32232), DateTime.Now.ToString());
            text = text.Replace(EmbeddedStringReader.ReadString(32245), duration.ToString());
            text = text.Replace(EmbeddedStringReader.ReadString(32266), callerPhoneNumber.Number);
            text = text.Replace(EmbeddedStringReader.ReadString(32293), calledPhoneNumber.Number);
            text = text.Replace(EmbeddedStringReader.ReadString(32316), callState);

            // With a contact, each caller placeholder gets that contact's field; without one, the
            // else branch removes the same placeholders so none remain in the mail.
            if (callerContact != null)
            {
                text = text.Replace(EmbeddedStringReader.ReadString(32339), callerContact.Title);
                text = text.Replace(EmbeddedStringReader.ReadString(32368), callerContact.LastName);
                text = text.Replace(EmbeddedStringReader.ReadString(32393), callerContact.FirstName);
                text = text.Replace(EmbeddedStringReader.ReadString(32426), callerContact.CompanyName);
                text = text.Replace(EmbeddedStringReader.ReadString(32457), callerContact.Department);
                text = text.Replace(EmbeddedStringReader.ReadString(32484), callerContact.Categories);
                text = text.Replace(EmbeddedStringReader.ReadString(32513), callerContact.Remarks);

                var callerNumbers = string.Empty;
                // Each phone becomes one line of Description, an embedded separator and Number,
                // ending in a newline. Two numbers give two lines, and the text still ends with a
                // newline; a contact without numbers yields an empty string.
                foreach (var phone in callerContact.PhoneNumbers)
                {
                    callerNumbers += phone.Description + EmbeddedStringReader.ReadString(31070) + phone.Number + Environment.NewLine;
                }

                text = text.Replace(EmbeddedStringReader.ReadString(32536), callerNumbers);
            }
            else
            {
                text = text.Replace(EmbeddedStringReader.ReadString(32339), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32368), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32393), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32426), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32457), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32484), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32513), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32536), "");
            }

            // Mirrors the caller block with a second set of placeholders for the called party,
            // using the same separator between description and number.
            if (calledContact != null)
            {
                text = text.Replace(EmbeddedStringReader.ReadString(32565), calledContact.Title);
                text = text.Replace(EmbeddedStringReader.ReadString(32590), calledContact.LastName);
                text = text.Replace(EmbeddedStringReader.ReadString(32611), calledContact.FirstName);
                text = text.Replace(EmbeddedStringReader.ReadString(32640), calledContact.CompanyName);
                text = text.Replace(EmbeddedStringReader.ReadString(32667), calledContact.Department);
                text = text.Replace(EmbeddedStringReader.ReadString(32690), calledContact.Categories);
                text = text.Replace(EmbeddedStringReader.ReadString(32715), calledContact.Remarks);

                var calledNumbers = string.Empty;
                foreach (var phone in calledContact.PhoneNumbers)
                {
                    calledNumbers += phone.Description + EmbeddedStringReader.ReadString(31070) + phone.Number + Environment.NewLine;
                }

                text = text.Replace(EmbeddedStringReader.ReadString(32734), calledNumbers);
            }
            else
            {
                text = text.Replace(EmbeddedStringReader.ReadString(32565), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32590), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32611), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32640), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32667), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32690), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32715), "");
                text = text.Replace(EmbeddedStringReader.ReadString(32734), "");
            }

            return text;
        }

        /// <summary>
        /// Composes and sends an e-mail with values from the parameters.
        /// </summary>
        private SendMailResult SendMail(PhoneNumber callerPhoneNumber, Contact callerContact,
            PhoneNumber calledPhoneNumber, Contact calledContact,
            string callState, TimeSpan duration, SendMailSettings sendMailSettings, bool showErrorDialogIfSendingFailed = true)
        {
            _logger.Trace("Sending E-mail.");

            // Subject and body pass through the same substitution, so both accept the same
            // reserved words.
            var subject = ReplaceReservedWords(sendMailSettings.Subject, callState, callerPhoneNumber, calledPhoneNumber, callerContact, calledContact, duration);
            var body = ReplaceReservedWords(sendMailSettings.Body, callState, callerPhoneNumber, calledPhoneNumber, callerContact, calledContact, duration);

            // Removes two embedded strings from the subject, one of which is the string the body
            // uses in place of newlines, so they do not end up in the subject header.
            if (!string.IsNullOrWhiteSpace(subject))
            {
                subject = subject.Replace(EmbeddedStringReader.ReadString(30317), "").Replace(EmbeddedStringReader.ReadString(30325), "");
            }

            var smtpClient = new SmtpClient(sendMailSettings.HostName);
            // The receive timeout is a fixed value from embedded binary data, not a configuration
            // setting.
            smtpClient.ReceiveTimeout = EmbeddedBinaryReader.ReadInt32(5912);
            smtpClient.Port = sendMailSettings.Port;

            // SSL turns on EnableSsl, STARTTLS turns on UseStartTls, and None leaves both at their
            // defaults. Any other value throws before the message is built, so nothing is sent.
            switch (sendMailSettings.SmtpSecurity)
            {
                case SmtpSecurity.SSL:
                    smtpClient.EnableSsl = true;
                    break;
                case SmtpSecurity.STARTTLS:
                    smtpClient.UseStartTls = true;
                    break;
                case SmtpSecurity.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("SmtpSecurity configuration item is '{0}'. This is currently not supported.", sendMailSettings.SmtpSecurity));
            }

            // E-mail authentication.
            if (sendMailSettings.RequireAuthentication)
            {
                smtpClient.UserName = sendMailSettings.UserName;
                smtpClient.Password = sendMailSettings.Password;
                // Auto mode lets HigLabo choose how to authenticate with the given user name and
                // password.
                smtpClient.AuthenticateMode = SmtpAuthenticateMode.Auto;
            }
            else
            {
                smtpClient.AuthenticateMode = SmtpAuthenticateMode.None;
            }

            // Mail.
            var mail = new SmtpMessage();
            // Headers and body are UTF-8 carried as Base64, so non-ASCII text in names, subject
            // and body reaches the server intact.
            mail.HeaderTransferEncoding = TransferEncoding.Base64;
            mail.HeaderEncoding = Encoding.UTF8;
            mail.ContentEncoding = Encoding.UTF8;
            mail.ContentTransferEncoding = TransferEncoding.Base64;

            if (sendMailSettings.AttachVCard)
            {
                // Low priority is set only when AttachVCard is on and IsMatchingDevice returns
                // true for the callState string; otherwise the message keeps its default priority.
                if (IsMatchingDevice(callState))
                {
                    mail.Priority = MailPriority.Low;
                }
            }

            mail.From = new MailAddress(sendMailSettings.FromAddress);

            // A null recipient setting becomes an empty string, so Split still returns one
            // element.
            var recipientList = sendMailSettings.ToAddress ?? string.Empty;

            // Recipients are stored in a single string separated by character code 255; each part
            // becomes its own To address, for example "a" and "b" joined by that character give
            // two recipients.
            var recipients = recipientList.Split(Convert.ToChar(255));
            foreach(var recipient in recipients)
            {
                mail.To.Add(new MailAddress(recipient));
            }

            mail.Subject = subject;
            // Every newline in the body, including those added by the phone number lists, becomes
            // the embedded string also stripped from the subject.
            mail.Body = body.Replace(Environment.NewLine, EmbeddedStringReader.ReadString(30317));

            if (showErrorDialogIfSendingFailed)
            {
                // The send runs on a thread-pool worker so the caller does not wait on the SMTP
                // server; the closure captures mail and smtpClient, and a failure is shown in a
                // message box from that worker thread.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    var result = LogSendMailResult(mail, smtpClient);
                    if (!result.SendSuccessful)
                    {
                        var message = new LocString
                        {
                            Key = EmbeddedStringReader.ReadString(34130),
                            Default = EmbeddedStringReader.ReadString(34366),
                            Fallback = EmbeddedStringReader.ReadString(34366)
                        }.Format(MapSendMailResultToString(result.State));
                        var header = new LocString
                        {
                            Key = EmbeddedStringReader.ReadString(34548),
                            Default = EmbeddedStringReader.ReadString(34621),
                            Fallback = EmbeddedStringReader.ReadString(34621)
                        };

                        // error
                        MessageBox.Show(message, header);
                    }
                });

                // The asynchronous path returns null right away, before the send has finished, so
                // only callers that pass false get a result to check.
                return null;
            }

            return LogSendMailResult(mail, smtpClient);
        }

        #endregion

        #region Logging

        /// <summary>
        /// Sends synchronously through HigLabo and logs the result state as an error when the send
        /// fails; the result is returned whether or not the send succeeded.
        /// </summary>
        private SendMailResult LogSendMailResult(SmtpMessage mail, SmtpClient client)
        {
            var result = client.SendMail(mail);

            if (!result.SendSuccessful)
            {
                _logger.Error("Sending of an email failed.\r\nThe result code was: {0}", result.State);
            }

            return result;
        }

        #endregion

        #region IModule

        /// <summary>
        /// Only call log events are handled; any other event, or null, gives false because the is
        /// test fails.
        /// </summary>
        public bool CanProcessEvent(PhoneEvent @event)
        {
            return @event is CallLogEvent;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Left empty: the module holds only settings and a shared logger, and each SmtpClient is
        /// created per send.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
