/*
 * Collects inquiry attachments as a list of dictionaries. Each entry holds a file name under
 * filename and its content under data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// お問い合わせの添付データ
    /// </summary>
    public class InquiryAttachments
    {
        private List<Dictionary<string, object>> attachments;

        public InquiryAttachments()
        {
            attachments = new List<Dictionary<string, object>>();
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see and can change every added entry.
        /// </summary>
        public List<Dictionary<string, object>> Attachments
        {
            get { return attachments; }
        }

        public void AddAttachment(string fileName, object content)
        {
            // A null name or content is logged and skipped, and nothing is added.
            if (fileName == null || content == null)
            {
                Debug.LogError("Attachment Data is null : " + fileName + " / " + content);
                return;
            }

            Dictionary<string, object> attachment = new Dictionary<string, object>();
            attachment.Add("filename", fileName);
            attachment.Add("data", content);
            Attachments.Add(attachment);
        }
    }
}
