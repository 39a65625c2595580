/*
 * Data for adding a company: its name, the ids of its audio servers, and one user's username, full
 * name and email.
 */
namespace Quaredex.DTO.Company
{
    public class CompanyAddRequest
    {
        public string CompanyName { get; set; }

        public int[] AudioServers { get; set; }

        public string Username { get;set; }

        public string Fullname { get; set; }

        public string Email { get; set; }
    }
}
