/*
 * Contract for a presenter that shows audio server setup and returns a result.
 */
namespace Welsaro.Components.ConnectionAssistant.Presenter
{
    public interface IConnectionAssistPresenter
    {
        bool ShowAudioServerSetup();
    }
}
