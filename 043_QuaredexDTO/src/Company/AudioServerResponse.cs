/*
 * One audio server: its id, its name and flags for voice, MO call and MT call capability.
 */
namespace Quaredex.DTO.Company
{
    public class AudioServerResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool VoiceCapable { get; set; }

        public bool MOCallCapable { get; set; }

        public bool MTCallCapable { get; set; }
    }
}
