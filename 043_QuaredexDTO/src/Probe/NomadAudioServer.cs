/*
 * One audio server a Nomad dial can use: its id, name and phone number.
 */
namespace Quaredex.DTO.Probe
{
    public class NomadAudioServer
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }
    }
}
