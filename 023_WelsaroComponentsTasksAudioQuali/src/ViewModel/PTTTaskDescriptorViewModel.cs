/*
 * Backs an editor for a PTT audio-quality task descriptor. It offers lists of scenarios, roles,
 * targets and device addresses, and writes most selections straight through to the descriptor. The
 * constructor first snapshots the descriptor's current values so that RevertChanges can restore
 * them later. Choosing a scenario can also force the target, which keeps the two consistent.
 * ApplyChanges writes every held selection and the redial wait time back to the descriptor, after
 * the base class's own apply.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.PTT;
using Welsaro.Components.Tasks.AudioQuality.Model;
using System.Collections.ObjectModel;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class PTTTaskDescriptorViewModel : AQTaskDescriptorViewModel
    {
        private AQPTTTaskDescriptor _taskDescriptor;
        private ObservableCollection<PTTScenario> availableScenarios;
        private ObservableCollection<PTTRole> availableRoles;
        private ObservableCollection<PTTTarget> availableTargets;
        private ObservableCollection<string> availableDevices;
        /// <summary>
        /// This snapshot group is filled by StoreInitialValues and read only by RevertChanges.
        /// </summary>
        private string _initialDevice;
        private PTTRole _initialRole;
        private PTTScenario _initialScenario;
        private PTTTarget _initialTarget;
        private PTTRole _selectedRole;
        private PTTTarget _selectedTarget;
        private PTTScenario _selectedScenario;
        private string _selectedDevice;
        /// <summary>
        /// Held only in the view model until ApplyChanges; unlike the selection setters, it is not
        /// written to the descriptor on each change.
        /// </summary>
        private uint waitTimeSeconds;
        private uint _initialWaitTime;

        public PTTTaskDescriptorViewModel(AQPTTTaskDescriptor pttTD, IPTTProvider pttProvider, bool showP863, bool showRefFile) : base(pttTD, showP863, showRefFile)
        {
            _taskDescriptor = pttTD;
            // Takes the snapshot before anything else runs; RevertChanges restores from it.
            StoreInitialValues();
            CreateRoles();
            CreateTargets();
            CreateScenarios();
            CreateDevices(pttProvider);
            // Assigned through the property so that a change notification reaches the bound
            // control.
            WaitTimeSeconds = _taskDescriptor.RedialWaitTimeSeconds;
        }

        public uint WaitTimeSeconds
        {
            get
            {
                return waitTimeSeconds;
            }
            set
            {
                SetProperty(ref waitTimeSeconds, value, "WaitTimeSeconds");
            }
        }

        public ObservableCollection<PTTScenario> AvailableScenarios
        {
            get
            {
                return availableScenarios;
            }

            private set
            {
                SetProperty(ref availableScenarios, value, "AvailableScenarios");
            }
        }

        public ObservableCollection<PTTRole> AvailableRoles
        {
            get
            {
                return availableRoles;
            }

            private set
            {
                SetProperty(ref availableRoles, value, "AvailableRoles");
            }
        }

        public ObservableCollection<PTTTarget> AvailableTargets
        {
            get
            {
                return availableTargets;
            }

            private set
            {
                SetProperty(ref availableTargets, value, "AvailableTargets");
            }
        }

        public ObservableCollection<string> AvailableDevices
        {
            get
            {
                return availableDevices;
            }

            private set
            {
                SetProperty(ref availableDevices, value, "AvailableDevices");
            }
        }

        public PTTRole SelectedRole
        {
            get
            {
                return _selectedRole;
            }
            set
            {
                // Writes through to the descriptor at once, so the descriptor reflects the choice
                // before ApplyChanges runs.
                _selectedRole = value;
                _taskDescriptor.DeviceRole = _selectedRole;
            }
        }

        public PTTTarget SelectedTarget
        {
            get
            {
                return _selectedTarget;
            }
            set
            {
                // The notification lets the view follow target changes made from code by
                // SelectedScenario.
                SetProperty(ref _selectedTarget, value, "SelectedTarget");
                _taskDescriptor.Target = _selectedTarget;
            }
        }

        public PTTScenario SelectedScenario
        {
            get
            {
                return _selectedScenario;
            }
            set
            {
                _selectedScenario = value;
                _taskDescriptor.Scenario = _selectedScenario;
                // Scenarios that imply a target set it through SelectedTarget, which notifies the
                // view and writes the descriptor. GROUP_CALL picks GROUP, both contact scenarios
                // pick CONTACT, and any other scenario keeps the current target.
                switch (_selectedScenario)
                {
                    case PTTScenario.GROUP_CALL:
                        SelectedTarget = PTTTarget.GROUP;
                        break;
                    case PTTScenario.CONTACT_STATIONARY:
                    case PTTScenario.CONTACT_MOBILITY:
                        SelectedTarget = PTTTarget.CONTACT;
                        break;
                    default:
                        break;
                }
            }
        }

        public string SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                // An unchanged address returns early, so selecting the same device again leaves
                // the descriptor untouched.
                if (_selectedDevice == value)
                {
                    return;
                }
                _selectedDevice = value;
                _taskDescriptor.PTTDeviceAddress = _selectedDevice;
            }
        }

        /// <summary>
        /// Runs the base apply first, then writes the five PTT values. This is where
        /// WaitTimeSeconds reaches the descriptor. It is also where a default device picked in
        /// CreateDevices does, since that choice is held only in the field until now.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            _taskDescriptor.DeviceRole = _selectedRole;
            _taskDescriptor.Target = _selectedTarget;
            _taskDescriptor.Scenario = _selectedScenario;
            _taskDescriptor.PTTDeviceAddress = _selectedDevice;
            _taskDescriptor.RedialWaitTimeSeconds = WaitTimeSeconds;
        }

        private void StoreInitialValues()
        {
            _initialDevice = _taskDescriptor.PTTDeviceAddress;
            _initialRole = _taskDescriptor.DeviceRole;
            _initialScenario = _taskDescriptor.Scenario;
            _initialTarget = _taskDescriptor.Target;
            _initialWaitTime = _taskDescriptor.RedialWaitTimeSeconds;
        }

        /// <summary>
        /// Copies the construction-time snapshot back onto the descriptor; the view model's own
        /// selected fields and WaitTimeSeconds keep their current values.
        /// </summary>
        public void RevertChanges()
        {
            _taskDescriptor.PTTDeviceAddress = _initialDevice;
            _taskDescriptor.DeviceRole = _initialRole;
            _taskDescriptor.Scenario = _initialScenario;
            _taskDescriptor.Target = _initialTarget;
            _taskDescriptor.RedialWaitTimeSeconds = _initialWaitTime;
        }

        /// <summary>
        /// Offers a fixed list of seven scenarios. It preselects the descriptor's scenario by
        /// setting the field directly, which skips the setter and its target adjustment.
        /// </summary>
        private void CreateScenarios()
        {
            AvailableScenarios = new ObservableCollection<PTTScenario>();
            AvailableScenarios.Add(PTTScenario.CONTACT_MOBILITY);
            AvailableScenarios.Add(PTTScenario.CONTACT_STATIONARY);
            AvailableScenarios.Add(PTTScenario.GROUP_CALL);
            AvailableScenarios.Add(PTTScenario.GROUP_CALL_LOAD_TEST);
            AvailableScenarios.Add(PTTScenario.CALL_SETUP_TIME);
            AvailableScenarios.Add(PTTScenario.LATENCY);
            AvailableScenarios.Add(PTTScenario.MANUAL);
            _selectedScenario = _taskDescriptor.Scenario;
        }

        /// <summary>
        /// Only two roles are offered; the current role comes from the descriptor without going
        /// through the setter.
        /// </summary>
        private void CreateRoles()
        {
            AvailableRoles = new ObservableCollection<PTTRole>();
            AvailableRoles.Add(PTTRole.SOURCE);
            AvailableRoles.Add(PTTRole.TARGET);
            _selectedRole = _taskDescriptor.DeviceRole;
        }

        private void CreateTargets()
        {
            AvailableTargets = new ObservableCollection<PTTTarget>();
            AvailableTargets.Add(PTTTarget.CONTACT);
            AvailableTargets.Add(PTTTarget.GROUP);
            _selectedTarget = _taskDescriptor.Target;
        }

        /// <summary>
        /// Lists every address the provider reports, in the provider's order. The descriptor's
        /// stored address is selected only if it is non-empty and matches a listed device;
        /// otherwise the first device is picked. For example, a stored "X" with devices A and B
        /// selects A. With no devices, the selection stays null.
        /// </summary>
        private void CreateDevices(IPTTProvider pttProvider)
        {
            AvailableDevices = new ObservableCollection<string>();
            foreach (IPTTDevice device in pttProvider.AllDevices)
            {
                if (!string.IsNullOrEmpty(_taskDescriptor.PTTDeviceAddress) && device.Address == _taskDescriptor.PTTDeviceAddress)
                {
                    _selectedDevice = device.Address;
                }
                AvailableDevices.Add(device.Address);
            }
            if (string.IsNullOrEmpty(SelectedDevice) && AvailableDevices.Count > 0)
            {
                _selectedDevice = AvailableDevices[0];
            }
        }
    }

}
