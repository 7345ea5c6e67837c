/*
 * Sends an email with an optional named attachment and returns a bool.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IEmailService
    {
        bool SendEmail(string subject, string body, string attachmentName = null, byte[] attachment = null);
    }
}
