/*
 * Final page shown when the check finds no newer version; its only action, DoneCommand, asks to
 * close, and the window view model then closes itself.
 */
using System.Windows.Input;
using Welsaro.Components.MVVM;
using Welsaro.Components.Updates.Model;

namespace Welsaro.Components.Updates.ViewModel
{
    public class NoUpdatePageViewModel : UpdatesPageViewModelBase
    {
        #region Private

        private RelayCommand _doneCommand;

        #endregion

        #region Properties

        public ICommand DoneCommand 
        { 
            get 
            {
                if ( _doneCommand == null )
                {
                    // Created once on first access; the command parameter is ignored.
                    _doneCommand = new RelayCommand( param => OnRequestClose( ) );
                }

                return _doneCommand;
            }
        }

        #endregion

        #region Constructor

        public NoUpdatePageViewModel( UpdateManager mgr ) : base( mgr )
        {
            // The message depends only on the application name, not on either version.
            Status = string.Format( "{0} is currently up to date", UpdateMgr.ApplicationName );
        }

        #endregion
    }
}
