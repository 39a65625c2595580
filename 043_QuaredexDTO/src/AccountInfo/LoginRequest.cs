/*
 * Login credentials, with a nullable stay-signed-in choice that stays null when it is not given.
 */
namespace Quaredex.DTO.AccountInfo
{
    public class LoginRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool? StaySignedIn { get; set; }
    }
}
