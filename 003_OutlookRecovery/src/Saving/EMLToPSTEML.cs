/*
 * Converts single emails between the program's EmailReader form and Outlook: GetPSTEmail builds a
 * new Outlook MailItem from an EmailReader, and GetEMLEmail fills an EmailReader from a PST email
 * item. Both replace fileNamesList on each call with the attachment file paths they handled, so a
 * caller can find those files afterwards. Errors are reported through
 * Constants.ShowExceptionMessage, and the partly filled result is still returned.
 */
using System;
using System.Collections.Generic;
using OutlookRecovery.Email;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookRecovery.Saving
{
    public class EMLToPSTEML
    {
        public List<string> fileNamesList = null;

        public EMLToPSTEML()
        {
            fileNamesList = new List<string>();
        }

        /// <summary>
        /// Creating EML Email to PST Email Format
        /// </summary>
        /// <param name="eml">Email which is to be converted to PST Email Format</param>
        /// <returns>Converted Email in the PST Format Email</returns>
        public Outlook.MailItem GetPSTEmail(EmailReader eml)
        {
            // Getting instance of Runing Outlook
            Outlook.Application appOutlook = new Outlook.ApplicationClass();

            // Creating a new MailItem
            Outlook.MailItem mailItem = (Outlook.MailItem)appOutlook.CreateItem(Outlook.OlItemType.olMailItem);

            try
            {

                mailItem.BCC = eml.BCCField;
                mailItem.CC = eml.CCField;
                mailItem.SentOnBehalfOfName = eml.FromField;

                mailItem.HTMLBody = eml.HTMLBodyField;
                // Without an HTML body the plain text is used as HTML, with CRLF line breaks
                // turned into <br> so they still show as breaks; eml.TextBodyField itself is
                // rewritten.
                if (string.IsNullOrEmpty(eml.HTMLBodyField))
                {
                    eml.TextBodyField = eml.TextBodyField.Replace("\r\n", "<br>");
                    mailItem.HTMLBody = eml.TextBodyField;
                }

                mailItem.Subject = eml.SubjectField;
                mailItem.To = eml.ToField;

                // The list is replaced, so it holds only this email's attachment paths, each taken
                // from eml.GetPSTAttachmentFile and attached to the mail by that file path.
                fileNamesList = new List<string>();
                // TO Save Attachments

                for (int attachment = 0; attachment < eml.AttachmentsCount(); attachment++)
                {
                    string attachmentName = eml.GetPSTAttachmentFile(attachment);
                    mailItem.Attachments.Add(attachmentName, Type.Missing, Type.Missing, Type.Missing);

                    fileNamesList.Add(attachmentName);
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }

            return mailItem;
        }

        /// <summary>
        /// Copies CC, From, To and subject from the PST item, parses the sent time when present,
        /// picks a body, and writes each attachment to a temporary file whose path is attached to
        /// the result.
        /// </summary>
        public EmailReader GetEMLEmail(EmailItemsReader pstEmail)
        {
            EmailReader emailReader = new EmailReader();

            try
            {
                emailReader.CCField = pstEmail.GetCC();
                emailReader.FromField = pstEmail.GetFrom();
                emailReader.ToField = pstEmail.GetTo();
                emailReader.SubjectField = pstEmail.GetEmailSubject();

                // DateTime.Parse uses the current culture; an unparsable sent time throws and
                // skips everything after it, including the body and attachments.
                string sentTime = pstEmail.GetSentTime();
                if (!string.IsNullOrEmpty(sentTime))
                {
                    emailReader.SentTimeField = DateTime.Parse(sentTime);
                }

                string emailBody = pstEmail.GetHTMLBody();

                // Body fallback order is HTML, then RTF made HTML, then plain text. Whichever is
                // chosen is stored in HTMLBodyField.
                if (!string.IsNullOrEmpty(emailBody))
                {
                    emailReader.HTMLBodyField = emailBody;
                }

                if (string.IsNullOrEmpty(emailBody))
                {
                    // The RTF text is turned back into bytes with code page 1252 before
                    // SmartRTFToHTML converts it to HTML.
                    emailBody = pstEmail.GetRTFBody();
                    if (!string.IsNullOrEmpty(emailBody))
                        emailReader.HTMLBodyField = new RTFConversion.SmartRTFToHTML(System.Text.Encoding.GetEncoding(1252).GetBytes(emailBody)).htmlBody;
                }

                // If the RTF body was empty too, the plain text body is used, even when it is also
                // empty.
                if (string.IsNullOrEmpty(emailBody))
                {
                    emailBody = pstEmail.GetTextBody();
                    emailReader.HTMLBodyField = emailBody;
                }

                fileNamesList = new List<string>();
                // TO Save Attachments
                List<PST.EmailAttachments> pstAttachments = pstEmail.GetAttachments();
                for (int attachmentCounter = 0; attachmentCounter < pstAttachments.Count; attachmentCounter++)
                {

                    // A new TemporaryFiles object is used per attachment; the returned path is
                    // both recorded in fileNamesList and added to emailReader.
                    TemporaryFiles temporaryFile = new TemporaryFiles();

                    string attachmentFileName = temporaryFile.CreateTemporaryFile(pstAttachments[attachmentCounter].GetAttachmentData(),
                                                pstAttachments[attachmentCounter].GetAttachmentFileName());
                    fileNamesList.Add(attachmentFileName);
                    emailReader.AddAttachments(attachmentFileName);
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }

            return emailReader;
        }
    }
}
