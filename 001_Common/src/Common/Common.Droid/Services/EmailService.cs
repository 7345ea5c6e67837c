/*
 * Opens the system email composer with subject and body. It can also attach bytes, which are
 * written to a file in the documents folder and shared through a FileProvider. It returns true
 * once the intent has been handed to the current activity, or skipped when there is none, without
 * knowing whether a message was sent.
 */
using System;
using System.IO;

using Android.Content;

using AndroidX.Core.Content;

using Java.IO;

using Common.Infrastructure.Interfaces;

namespace Common.Droid.DependencyService
{
    /// <summary>
    /// Service for sending e-mail messages on Android
    /// </summary>
    public class EmailService : IEmailService
    {
        ///<inheritdoc/>
        public bool SendEmail(string subject, string body, string attachmentName = null, byte[] attachment = null)
        {
            using (var emailIntent = new Intent(Intent.ActionSend))
            {
                emailIntent.PutExtra(Intent.ExtraSubject, subject);
                emailIntent.PutExtra(Intent.ExtraText, body);
                
                // An attachment is added only when both a non-empty name and non-null bytes are
                // given.
                if (!string.IsNullOrEmpty(attachmentName) && attachment != null)
                {
                    using (var newFile = new Java.IO.File(
                        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + attachmentName))
                    {
                        // A new FileOutputStream replaces any earlier file of the same name.
                        var fos = new FileOutputStream(newFile);
                        fos.Write(attachment);
                        fos.Close();
                        newFile.SetReadable(true, false);
                        
                        emailIntent.AddFlags (ActivityFlags.GrantReadUriPermission);
                        // The FileProvider authority is the package name plus ".fileprovider", and
                        // the read grant flag lets the receiving mail app open the content URI.
                        var photoURI = FileProvider.GetUriForFile(MainApplication.GetCurrentActivity(),
                            MainApplication.GetCurrentActivity()?.PackageName + ".fileprovider",
                            newFile);
                        emailIntent.PutExtra(Intent.ExtraStream, photoURI);
                    }
                }
                
                emailIntent.SetType("message/rfc822");
                MainApplication.GetCurrentActivity()?.StartActivity(emailIntent);

                return true;
            }
        }
    }
}
