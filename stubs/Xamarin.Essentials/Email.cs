// Stand-in for Xamarin.Essentials' Email: where the phone opens its mail app on a draft, this
// prints the draft, with the paths of its attachments.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("mail draft: " + message.Subject);
            Console.WriteLine("  " + message.Body);
            foreach (var attachment in message.Attachments)
                Console.WriteLine("  attached: " + attachment.FullPath);
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        internal string FullPath { get; }
    }
}
