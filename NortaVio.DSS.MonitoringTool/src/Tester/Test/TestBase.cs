/*
 * Abstract base for tests that are also WinForms controls hosted in a management console FormView.
 * The parameterized constructor creates the result and the exception list that Test, GetResult,
 * Reset and GetExceptionList share. Initialize then binds the control to its scope node, whose
 * icon and ready flag UpdateParamsStatus and UpdateNodeStatus later change. Subclasses supply the
 * test, their licence and set choices and data loading, and they read settings through the
 * Get/TryGet helpers.
 */
using Microsoft.ManagementConsole;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Tester.Results;
using NortaVio.DSS.MonitoringTool.Properties;


namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// The designer cannot create an abstract type. This provider therefore hands it UserControl in
    /// place of TestBase whenever it reflects on or instantiates the class.
    /// </summary>
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<TestBase, System.Windows.Forms.UserControl>))]
    public abstract class TestBase : System.Windows.Forms.UserControl, ITest, IReset, IFormViewControl, ILoadable
    {
        #region Properties

        protected TestContainerConfiguration ContainerSettings { get; set; }
      
        protected TestConfiguration TestConfiguration { get; set; }

        protected TestResult Result { get; set; }

        protected List<Exception> ExceptionList { get; set; }

        /// <summary>
        /// Holds the last state passed to UpdateParamsStatus; UpdateNodeStatus derives the node's
        /// ready flag from it.
        /// </summary>
        protected ParamStateEnum ParamState;
        
        protected global::Microsoft.ManagementConsole.FormView ParentFormView;
        #endregion

        #region Common

        #region Constructors

        protected TestBase(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
        {           
            ContainerSettings = configSettings;
            Result = new TestResult();
            ExceptionList = new List<Exception>();
            TestConfiguration = testConfiguration;
        }


        /// <summary>
        /// Leaves Result, ExceptionList and both configurations unset, so the members that use them
        /// need the other constructor.
        /// </summary>
        protected TestBase()
        {

        }
        #endregion       

        public virtual void Initialize(FormView parentFormView)
        {
            ParentFormView = parentFormView;

            // The cast throws if the scope node is not an ITestNode. The control is then enabled
            // or disabled to match the node.
            var treeNode = ((ITestNode)ParentFormView.ScopeNode);

            Enabled = treeNode.IsEnabled;
        }


        public virtual void Init()
        {

        }

        /// <summary>
        /// A null token skips the cancellation check. Init runs synchronously and the returned task
        /// is already complete, so overriding Init alone is enough for a test with no async setup.
        /// </summary>
        public virtual Task InitAsync(CancellationToken? cancellationToken = null)
        {
            cancellationToken?.ThrowIfCancellationRequested();

            Init();

            return Task.CompletedTask;
        }


        public virtual TestResult GetResult()
        {
            return Result;
        }

        public virtual void Reset()
        {
            Result.Reset();
            ExceptionList.Clear();
        }

        public abstract bool MinModeSupported();
       
        public abstract void LoadData();

        public List<Exception> GetExceptionList()
        {
            return ExceptionList;
        }
        
        public string GetConfigurationTypeName()
        {
            return GetType().FullName;
        }

        public string GetFullTypeName()
        {
            // Produces the full type name, a comma, then the assembly's display name with version,
            // culture and key token. This is an assembly-qualified form that Type.GetType can
            // resolve.
            return $"{GetType().FullName},{GetType().Assembly}";
        }

        public void UpdateNodeStatus()
        {
            // Loaded, Saved and Changed mark the node ready; Incomplite and any other value mark
            // it not ready. ParentFormView must already be set by Initialize.
            if (ParamState == ParamStateEnum.Loaded || ParamState == ParamStateEnum.Saved || ParamState == ParamStateEnum.Changed)
            {
                ((ITestNode)ParentFormView.ScopeNode).ChangeReadyStatus(true);
            }
            else
            {
                ((ITestNode)ParentFormView.ScopeNode).ChangeReadyStatus(false);
            }
        }

        public abstract void Test();

        public override string ToString()
        {
            return GetTestDisplayName();
        }

        public abstract LicenceTestType GetLicence();
        public abstract TestSetType GetTestSet();
        public abstract string GetTestDisplayName();

        #endregion

        #region Protected methods

        protected TestConfiguration GetTestDataFromNode()
        {
            // Returns null instead of throwing when no FormView or scope node is attached yet.
            return ((ITestNode)ParentFormView?.ScopeNode)?.GetTestData();
        }         

        protected string UpdateParamsStatus( ParamStateEnum state )
        {
            // Stored before the switch so that UpdateNodeStatus below sees the new state.
            ParamState = state;

            var statusStr = "";

            switch (ParamState)
            {
                // Image index 3 is used for Loaded and Saved, and 2 for Changed and Incomplite. A
                // value not listed keeps the current icons and returns an empty string.
                case ParamStateEnum.Loaded:
                {
                    ParentFormView.ScopeNode.ImageIndex = 3;
                    ParentFormView.ScopeNode.SelectedImageIndex = 3;
                    statusStr = "";
                    break;
                }

                case ParamStateEnum.Saved:
                {
                    ParentFormView.ScopeNode.ImageIndex = 3;
                    ParentFormView.ScopeNode.SelectedImageIndex = 3;
                    statusStr = "Изменения сохранены";
                    break;
                }

                case ParamStateEnum.Changed:
                {
                    ParentFormView.ScopeNode.ImageIndex = 2;
                    ParentFormView.ScopeNode.SelectedImageIndex = 2;
                    statusStr = "Изменено";
                    break;
                }

                case ParamStateEnum.Incomplite:
                {
                    ParentFormView.ScopeNode.ImageIndex = 2;
                    ParentFormView.ScopeNode.SelectedImageIndex = 2;
                    statusStr = "Параметры не заданы";
                    break;
                }
                                   
            }

            UpdateNodeStatus();

            return statusStr;
        }
        #endregion
      
        #region Helpers

        protected static void GetBoolValueFromConfig(TestConfiguration config, string paramName, out bool result)
        {
            // Throws ArgumentException both when the key is missing and when the text is not a
            // boolean. bool.TryParse accepts "true" or "False" in any letter case, so "yes" fails.
            if (!(config.TestParams.TryGetValue(paramName, out var tmpResult) && bool.TryParse(tmpResult, out result)))
                throw new ArgumentException(string.Format(Resources.CanNotReadParamError, paramName));
        }

        protected static bool TryGetBoolValueFromConfig(TestConfiguration config, string paramName, out bool result, bool defaultValue = false)
        {
            try
            {
                GetBoolValueFromConfig(config, paramName, out result);

                return true;
            }
            catch (ArgumentException)
            {
                // Only ArgumentException is caught, so a null config or a null TestParams still
                // throws. A missing or unparsable value returns false, with result set to
                // defaultValue.
                result = defaultValue;

                return false;
            }
        }

        protected static void GetStringValueFromConfig(TestConfiguration config, string paramName, out string result)
        {
            if (!config.TestParams.TryGetValue(paramName, out result))
                throw new ArgumentException(string.Format(Resources.CanNotReadParamError, paramName));
        }

        protected static bool TryGetStringValueFromConfig(TestConfiguration config, string paramName, out string result, string defaultValue = "")
        {
            try
            {
                GetStringValueFromConfig(config, paramName, out result);

                return true;
            }
            catch (ArgumentException)
            {
                result = defaultValue;

                return false;
            }
        }

        protected static void GetIntValueFromConfig(TestConfiguration config, string paramName, out int result)
        {
            // For example "30" gives 30, while "30s" or a number beyond Int32 range fails to parse
            // and throws.
            if (!(config.TestParams.TryGetValue(paramName, out var tmpResult) && int.TryParse(tmpResult, out result)))
                throw new ArgumentException(string.Format(Resources.CanNotReadParamError, paramName));
        }

        protected static bool TryGetIntValueFromConfig(TestConfiguration config, string paramName, out int result, int defaultValue = 0)
        {
            try
            {
                GetIntValueFromConfig(config, paramName, out result);

                return true;
            }
            catch (ArgumentException)
            {
                // If TestParams lacks the key, result becomes defaultValue (0 unless one is given)
                // and the method returns false.
                result = defaultValue;

                return false;
            }
        }

        #endregion

        // This is a "correct" way of providing an alternate non-abstract base class for a base abstract class. 
        public class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
        {
            /// <summary>
            /// The provider already registered for TAbstract becomes the parent, so every request
            /// not overridden below goes to it.
            /// </summary>
            public AbstractControlDescriptionProvider() :                 
                base(TypeDescriptor.GetProvider(typeof(TAbstract)))
            {

            }

            public override Type GetReflectionType(Type objectType, object instance)
            {
                // Only the exact abstract type is swapped; derived tests still reflect as
                // themselves.
                if (objectType == typeof(TAbstract))
                    return typeof(TBase);
                return base.GetReflectionType(objectType, instance);
            }

            public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
            {
                // Replacing the type before delegating makes the parent build a TBase, which the
                // designer can instantiate.
                if (objectType == typeof(TAbstract))
                    objectType = typeof(TBase);
                return base.CreateInstance(provider, objectType, argTypes, args);
            }
        }
    }
}
