// Stand-in for Windows.Security.Credentials: the password a Wi-Fi connection is made with.
namespace Windows.Security.Credentials
{
    public sealed class PasswordCredential
    {
        public string Password { get; set; } = string.Empty;
    }
}
