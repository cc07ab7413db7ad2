/*
 * Gathers processor counts through WMI, querying Win32_ComputerSystem and Win32_Processor and
 * summing each integer property over every object returned. When the Mono.Runtime type exists it
 * sets all four counts to 1 and returns without querying. GetCPUCount runs on the caller's thread;
 * only the WMI path raises GetCPUInfoFinished at its end. Only ProcessorCoreCount and HasCPUCount
 * raise PropertyChanged, and HasCPUCount stays false until a call finishes.
 */
using System;
using System.ComponentModel;
using System.Management;

namespace Quamezo.Utilities
{
    public class CPUInformation : INotifyPropertyChanged
    {
        #region Variables and Properties

        /// <summary>
        /// Backing field so the ProcessorCoreCount setter can raise PropertyChanged.
        /// </summary>
        private int _processorCoreCount;

        private bool _hasCPUCount;

        /// <summary>
        /// The number of CPUs for the System
        /// </summary>
        public int ComputerSystemCPUCount { get; private set; }

        /// <summary>
        /// The number of logical CPUs regardless of cores
        /// </summary>
        public int ComputerSystemLogicalCPUCount { get; private set; }

        /// <summary>
        /// The number of cores of the processor
        /// </summary>
        public int ProcessorCoreCount
        {
            get { return _processorCoreCount; }
            private set
            {
                _processorCoreCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProcessorCoreCount"));
            }
        }

        /// <summary>
        /// The number of logical CPU regardless of cores, same as ComputerSystemLogicalCPUCount
        /// </summary>
        public int ProcessorLogicalCPUCount { get; private set; }

        /// <summary>
        /// This is always false in mono since ProcessorCoreCount and ProcessorLogicalCPUCount will equal one
        /// </summary>
        public bool IsHyperThreadingEnabled { get; private set; }

        public bool HasCPUCount
        {
            get { return _hasCPUCount; }
            private set
            {
                _hasCPUCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HasCPUCount"));
            }
        }

        /// <summary>
        /// Both events start with empty handlers so raising them never meets a null delegate.
        /// </summary>
        public event EventHandler<EventArgs> GetCPUInfoFinished = delegate { };
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion

        #region Constructors
        public CPUInformation()
        {
            
        }
        #endregion

        #region Functions

        public void GetCPUCount()
        {
            // On this path IsHyperThreadingEnabled keeps its default of false and
            // GetCPUInfoFinished is not raised.
            if (Type.GetType("Mono.Runtime") != null)
            {
                ComputerSystemCPUCount = 1;
                ComputerSystemLogicalCPUCount = 1;
                ProcessorCoreCount = 1;
                ProcessorLogicalCPUCount = 1;

                HasCPUCount = true;
                return;
            }

            // Accumulators summed over every returned object; a property that is missing or not an
            // integer adds nothing.
            int compsyscpucount = 0;
            int compsyslogicalcpucount = 0;
            int processorcorecount = 0;
            int processorlogicalcpucount = 0;

            // The using blocks dispose the searcher and its result collection even if reading a
            // property throws.
            using (ManagementObjectSearcher compsysquery = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            using (ManagementObjectCollection compsysobjects = compsysquery.Get())
            {
                foreach (ManagementObject mo in compsysobjects)
                {
                    string strpropval = GetManagementObjectProperty(mo, "NumberOfProcessors");
                    if (!String.IsNullOrEmpty(strpropval) && Numeric.IsInteger(strpropval))
                    {
                        compsyscpucount += Convert.ToInt32(strpropval);
                    }

                    strpropval = GetManagementObjectProperty(mo, "NumberOfLogicalProcessors");
                    if (!String.IsNullOrEmpty(strpropval) && Numeric.IsInteger(strpropval))
                    {
                        compsyslogicalcpucount += Convert.ToInt32(strpropval);
                    }
                }
            }

            using (ManagementObjectSearcher processorquery = new ManagementObjectSearcher("Select * from Win32_Processor"))
            using (ManagementObjectCollection processorobjects = processorquery.Get())
            {
                foreach (ManagementObject mo in processorobjects)
                {
                    string strpropval = GetManagementObjectProperty(mo, "NumberOfCores");
                    if (!String.IsNullOrEmpty(strpropval) && Numeric.IsInteger(strpropval))
                    {
                        processorcorecount += Convert.ToInt32(strpropval);
                    }

                    strpropval = GetManagementObjectProperty(mo, "NumberOfLogicalProcessors");
                    if (!String.IsNullOrEmpty(strpropval) && Numeric.IsInteger(strpropval))
                    {
                        processorlogicalcpucount += Convert.ToInt32(strpropval);
                    }
                }
            }

            // The core count is floored at 1 when no processor reported cores; the logical counts
            // are not floored and may stay 0.
            if (processorcorecount < 1)
            {
                processorcorecount = 1;
            }

            // Hyper-threading is inferred when logical processors outnumber cores: 4 cores and 8
            // logical gives true, 4 and 4 gives false.
            if (processorlogicalcpucount > processorcorecount)
            {
                IsHyperThreadingEnabled = true;
            }
            else
            {
                IsHyperThreadingEnabled = false;
            }

            // The properties are set only after both queries finish, so if a query throws none of
            // them change, HasCPUCount keeps its old value and no event is raised.
            ComputerSystemCPUCount = compsyscpucount;
            ComputerSystemLogicalCPUCount = compsyslogicalcpucount;
            ProcessorCoreCount = processorcorecount;
            ProcessorLogicalCPUCount = processorlogicalcpucount;

            HasCPUCount = true;
            OnGetCPUInfoFinished();
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Returns an empty string when the object has no property of that name, or its value is
        /// null, so callers can test with IsNullOrEmpty.
        /// </summary>
        private string GetManagementObjectProperty(ManagementObject mo, string propertyName)
        {
            string retvalue = "";
            // Scanning the property collection means an absent name leaves "" and never reaches
            // GetPropertyValue.
            foreach (var property in mo.Properties)
            {
                if (property.Name == propertyName)
                {
                    retvalue = Convert.ToString(mo.GetPropertyValue(propertyName));
                }
            }

            return retvalue;
        }

        protected virtual void OnGetCPUInfoFinished()
        {
            GetCPUInfoFinished(this, new EventArgs());
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged(this, e);
        }

        #endregion
    }
}
