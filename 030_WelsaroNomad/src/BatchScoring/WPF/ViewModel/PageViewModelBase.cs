/*
 * Base for every wizard page. It carries the shared BatchProcessConfig, flags saying whether
 * forward or back navigation is allowed, and events a page raises to ask the host to move.
 * Subclasses can override the enter and leave hooks and the IDataErrorInfo members, which by
 * default report no errors. They must supply the next and previous pages, and returning null ends
 * the flow.
 */
using System;
using Welsaro.Components.MVVM;
using System.ComponentModel;
using Welsaro.Nomad.BatchScoring.Core;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public abstract class PageViewModelBase : ViewModelBase, IDataErrorInfo
	{
		#region Public Properties

		protected BatchProcessConfig Config { get; private set; }
		private bool _canGetNext;
		public bool CanGetNextPage
		{
			get
			{
				return _canGetNext;
			}
			protected set
			{
				_canGetNext = value;
				// Raises change notifications so bound navigation controls update; only subclasses
				// may set these.
				OnPropertyChanged("CanGetNextPage");
			}
		}

		private bool _canGetPrevious;
		public bool CanGetPreviousPage
		{
			get
			{
				return _canGetPrevious;
			}
			protected set
			{
				_canGetPrevious = value;
				OnPropertyChanged("CanGetPreviousPage");
			}
		}

		#endregion

		#region Navigation Events

		public event EventHandler RequestNextPage;
		public event EventHandler RequestPreviousPage;

		protected void OnRequestNextPage()
		{
			// Copies the delegate before testing it, so a handler removed between the check and
			// the call cannot cause a null invocation.
			var handler = RequestNextPage;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void OnRequestPreviousPage()
		{
			var handler = RequestPreviousPage;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion

		#region Virtual Members

		public virtual void OnPageLeave()
		{
		}

		public virtual void OnPageDisplayed()
		{
		}

		/// <summary>
		/// Writes the page's edits into Config.
		/// </summary>
		public virtual void ApplyChanges()
		{
		}

		#endregion

		#region Constructor

		public PageViewModelBase(BatchProcessConfig config, string displayName)
		{
			Config = config;
			DisplayName = displayName;
		}

		#endregion

		#region Abstract Members

		public abstract PageViewModelBase GetNextPage();
		public abstract PageViewModelBase GetPreviousPage();

		#endregion

		#region IDataErrorInfo

		/// <summary>
		/// A non-empty value blocks forward navigation in the host.
		/// </summary>
		public virtual string Error
		{
			get
			{
				return null;
			}
		}

		public virtual string this[string columnName]
		{
			get
			{
				return null;
			}
		}

		#endregion
	}
}
