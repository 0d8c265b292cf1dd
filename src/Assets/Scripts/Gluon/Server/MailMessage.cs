/*
 * Holds one mail message between two players and parses its subject, which can pack several pieces
 * of text into one string joined by the ":\t:" separator. The three GetXToDisplay methods each
 * split the subject into at most three parts and pick one: part 0 for the sender, part 1 for the
 * alliance, and part 2 for the display text. ToString dumps every field, nesting the two
 * PlayerInfo dumps.
 */
namespace zenmetor.Gluon {
    using System;
    using System.Collections.Generic;

    using UnityEngine;


    public class MailMessage {
        /// <summary>
        /// The array form is what the String.Split overload used below takes; the const string
        /// holds the same text for places that need a plain string.
        /// </summary>
        public static readonly string[] SUBJECT_SPLIT_SEPERATOR = {":\t:"};
        public const string SUBJECT_SPLIT_SEPERATOR_STR = ":\t:";

        public MailMessage(string id, PlayerInfo fromPlayerInfo, PlayerInfo toPlayerInfo, string subject,
                string body, bool isRead, DateTime createDate, List<string> tags) {
            this.id = id;
            this.fromPlayerInfo = fromPlayerInfo;
            this.toPlayerInfo = toPlayerInfo;
            this.subject = subject;
            this.body = body;
            this.isRead = isRead;
            this.createDate = createDate;
            this.tags = tags;
        }
        public MailMessage() {}

        public string id {
            get; set;
        }
        public PlayerInfo fromPlayerInfo {
            get; set;
        }
        public PlayerInfo toPlayerInfo {
            get; set;
        }
        public string subject {
            get; set;
        }
        public string body {
            get; set;
        }
        public bool isRead {
            get; set;
        }
        public DateTime createDate {
            get; set;
        }
        public List<string> tags {
            get; set;
        }

        public override string ToString() {
            // Each tag is followed by a space, so the line reads "tags: a b " and is empty for a
            // null or empty list.
            string tagStr = string.Empty;
            if (tags != null) {
                foreach (string tag in tags) {
                    tagStr += tag + " ";
                }
            }
            string toReturn =
                "    id: " + id + "\n" +
                "    fromPlayerInfo: \n" + fromPlayerInfo + "\n" +
                "    toPlayerInfo: \n" + toPlayerInfo + "\n" +
                "    subject: " + subject + "\n" +
                "    body: " + body + "\n" +
                "    isRead: " + isRead + "\n" +
                "    createDate: " + createDate + "\n" +
                "    tags: " + tagStr + "\n";
            return toReturn;
        }

        // The caller of this class must wipe out any reference
        // to the ":\t:" Alliance dilimiter string value
        public string GetSubjectToDisplay() {
            // Splitting into at most three parts keeps any later separators inside the third part,
            // so "A:\t:B:\t:C:\t:D" gives "C:\t:D". With fewer than three parts, the whole subject
            // is returned untrimmed. A null subject throws.
            var mailSubjectIntials = subject.Split(SUBJECT_SPLIT_SEPERATOR,3,StringSplitOptions.None);
            return mailSubjectIntials.Length > 2 ? subject.Split(SUBJECT_SPLIT_SEPERATOR,3,StringSplitOptions.None)[2].Trim() : subject;
        }

        // The caller of this class must wipe out any reference
        // to ":\t:" Alliance dilimiter string value
        public string GetAllianceToDisplay() {
            var mailSubjectIntials = subject.Split(SUBJECT_SPLIT_SEPERATOR,3,StringSplitOptions.None);
            // "A:\t:B" gives "B"; a subject with no separator gives an empty string.
            return mailSubjectIntials.Length > 1 ? subject.Split(SUBJECT_SPLIT_SEPERATOR,3,StringSplitOptions.None)[1].Trim() : string.Empty;
        }

        // The caller of this class must wipe out any reference
        // to ":\t:" Alliance dilimiter string value
        public string GetSenderToDisplay() {
            var mailSubjectIntials = subject.Split(SUBJECT_SPLIT_SEPERATOR,3,StringSplitOptions.None);
            // Returns the text before the first separator, trimmed; with no separator, that is the
            // whole subject, trimmed.
            return mailSubjectIntials.Length > 0 ? subject.Split(SUBJECT_SPLIT_SEPERATOR,3,StringSplitOptions.None)[0].Trim() : fromPlayerInfo.playerId;
        }
    }
}
