/*
 * Records what detection finds and decides what the installer will offer.
 * OnDetectRelatedMsiPackage and OnDetectPackageComplete fill the shared packages table and set the
 * HealthMonitor bit in InstalledPackages. OnDetectComplete then picks the detected action, finds
 * the newest related full and patch bundles, and chooses between an update, maintenance or a fresh
 * component choice. The chosen components reach the engine through the cb_HealthMonitor numeric
 * variable. GetInstallLocation uses InstalledPackages to find where the product lives.
 */
using NortaVio.DSS.Bootstrapper.Common;
using NortaVio.DSS.Bootstrapper.Common.Properties;
using NortaVio.DSS.Bootstrapper.HmWixBA.Constants;
using NortaVio.DSS.Bootstrapper.HmWixBA.Properties;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using CommandLine;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.RegistryManagers;

namespace NortaVio.DSS.Bootstrapper.HmWixBA.Handlers
{
  internal class HmPrepareHandler : PrepareHandler
  {
    public Components InstallerComponents { get; set; }
    /// <summary>
    /// Set during detection when the HealthMonitor package is present or being migrated. Nothing
    /// here means a first install.
    /// </summary>
    public Components InstalledPackages { get; set; }
    /// <summary>
    /// Command-line choice of components; only the IsVSNeeded option sets bits here.
    /// </summary>
    public Components PreferredComponents { get; set; }

    /// <summary>
    /// Tied to the HealthMonitor bit. Passing false never clears a bit that is already set.
    /// </summary>
    [Option("vs", Default = false, HelpText = "")]
    public bool IsVSNeeded
    {
      get { return PreferredComponents.HasFlag(Components.HealthMonitor); }
      set { if (value) PreferredComponents |= Components.HealthMonitor; }
    }

    internal HmPrepareHandler(BootstrapperApplication ba)
      : base(ba)
    {
      InstalledPackages = Components.Nothing;
      PreferredComponents = Components.Nothing;
    }

    protected override void OnDetectComplete(object sender, DetectCompleteEventArgs e)
    {
      try
      {
        Components installedComponents = InstalledPackages;
        // No detected component means the welcome screen; anything installed leads to maintenance.
        if (installedComponents == Components.Nothing)
        {
          DetectedAction = Actions.InstallWelcome;
        }
        else
        {
          DetectedAction = Actions.InstallOrUpdateMaintenance;
        }
        base.Bootstrapper.Engine.Log(LogLevel.Standard, $"INFO: Available actions: Engine={base.Bootstrapper.Command.Action}, Detected={DetectedAction}");

        // The merged action is only a default, which the related-bundle branches below may
        // overwrite.
        bootstrapperAction = MergeActions();

        // Related bundles split into full and patch sets, and each set keeps only its highest
        // version, so full bundles 1.0 and 2.0 give 2.0. An empty set gives null.
        var lastFullBundle = RelatedBundleInfo.Where(x => x.RelationType != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RelationType.Patch)
          .OrderByDescending(x => x.Version).FirstOrDefault();
        lastFullBundleInfo = lastFullBundle;
        var lastPatchBundle = RelatedBundleInfo.Where(x => x.RelationType == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RelationType.Patch)
          .OrderByDescending(x => x.Version).FirstOrDefault();
        lastPatchBundleInfo = lastPatchBundle;

        // Only an Upgrade relation takes the update paths. Otherwise, components are chosen as for
        // a normal run.
        if (lastFullBundle != null && lastFullBundle.RelationType == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RelationType.Upgrade)
        {
          // A non-major related upgrade is allowed only for uninstall, or as an interactive
          // update. In a quiet run it throws, and the catch below turns that into an error and an
          // engine quit.
          if (lastFullBundle.Operation != RelatedOperation.MajorUpgrade)
          {
            if (base.Bootstrapper.Command.Action == LaunchAction.Uninstall)
            {
              bootstrapperAction = Actions.InstallOrUpdateMaintenance;
              SetActiveComponents();
              return;
            }

            if (Quiet)
            {
              throw new InvalidOperationException($"Unsupported operation. Related bundle detected. RequestedOperation={lastFullBundle.Operation}");
            }
            else
            {
              bootstrapperAction = Actions.InstallUpdate;
              return;
            }
          }
          else
          {
            bootstrapperAction = Actions.InstallUpdate;
            // Reset first, then set to 1 only when the HealthMonitor package is present or being
            // major-upgraded, so the update keeps what was installed.
            base.Bootstrapper.Engine.NumericVariables["cb_HealthMonitor"] = 0;
            foreach (var package in packages)
            {
              if (package.Value.State == PackageState.Present || package.Value.Operation == RelatedOperation.MajorUpgrade)
              {
                string packageId = package.Key;
                switch (packageId)
                {
                  case PackageId.hmPackageId:
                    base.Bootstrapper.Engine.NumericVariables["cb_HealthMonitor"] = 1;
                    break;
                }
              }
            }
          }
        }
        else
        {
          SetActiveComponents();
        }
      }
      catch (Exception ex)
      {
        // Reports the failure with the bundle log path, then quits the engine with a nonzero code.
        ExecuteError(sender, new ErrorEventArgs(
                Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorType.WindowsInstaller, string.Empty, e.Status,
                $"Error happens, see the log: {base.Bootstrapper.Engine.StringVariables["WixBundleLog"]}. \nError Message: {ex.Message}", 0, new string[1], 0));

        base.Bootstrapper.Engine.Quit(1627);
      }
      finally
      {
        // Runs in finally, so the signal fires after success, an early return or an error alike.
        DetectComplete.Set();
      }
    }

    protected override void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
    {
      base.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("Detected package {0}; State {1}; Status {2} ",
          e.PackageId, e.State, e.Status));
      // Both detect handlers write different fields of one PackageInfo, so whichever sees the id
      // first creates it.
      if (!packages.ContainsKey(e.PackageId))
      {
        packages.Add(e.PackageId, new PackageInfo());
      }
      packages[e.PackageId].State = e.State;
      packages[e.PackageId].ProductCode = e.PackageId;
      packages[e.PackageId].DisplayName = ((HmWixBA)Bootstrapper).MapPackageID(e.PackageId);

      // Operation comes from OnDetectRelatedMsiPackage. Any present package marked MajorUpgrade
      // counts as HealthMonitor, not only hmPackageId.
      bool isHmPackagePatch = packages[e.PackageId].Operation == RelatedOperation.MajorUpgrade;
      if ((e.PackageId == PackageId.hmPackageId || isHmPackagePatch) && e.State == PackageState.Present)
      {
        InstalledPackages |= Components.HealthMonitor;
      }
    }

    protected override void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
    {
      string productCode = e.ProductCode;
      Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RelatedOperation operation = e.Operation;
      string packageId = e.PackageId;
      Version version = e.Version;
      Bootstrapper.Engine.Log(LogLevel.Standard, $"Detected existing related package {packageId} (product: {productCode}) at version {version}, which will be {operation}");
      if (!packages.ContainsKey(e.PackageId))
      {
        packages.Add(e.PackageId, new PackageInfo());
      }
      packages[e.PackageId].Operation = e.Operation;
      packages[e.PackageId].Version = e.Version;

      if (operation == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RelatedOperation.MajorUpgrade)
      {
        // Queries the installed product by product code. If it is not really installed, the code
        // only logs it.
        ProductInstallation instance = new ProductInstallation(productCode);
        if (!instance.IsInstalled)
        {
          base.Bootstrapper.Engine.Log(LogLevel.Standard, $"Migrating Package {packageId}, which is not installed, so marking it and it's features as Absent");
        }
        else
        {
          if (e.PackageId == PackageId.hmPackageId)
          {
            InstalledPackages |= Components.HealthMonitor;
          }
          
          // Features are only logged; nothing about them is stored.
          foreach (FeatureInstallation feature in instance.Features)
          {
            if (feature.State == InstallState.Local)
            {
              base.Bootstrapper.Engine.Log(LogLevel.Standard, $"Migrating feature {feature.FeatureName} of Package {packageId} - marking as Present");
            }
            else
            {
              base.Bootstrapper.Engine.Log(LogLevel.Standard, $"Migrating feature {feature.FeatureName} of Package {packageId} - marking as Absent");
            }
          }
        }
      }

    }

    private void SetActiveComponents()
    {
      InstallerComponents = GetComponents();
      // Writes 1 or 0 from the HealthMonitor bit.
      Bootstrapper.Engine.NumericVariables["cb_HealthMonitor"] = Convert.ToInt64(InstallerComponents.HasFlag(Components.HealthMonitor));
    }

    private Components GetComponents()
    {
      Components rc;
      // Quiet runs use the command-line choice only for welcome or passive installs and select
      // nothing otherwise. Interactive runs preselect what is installed, which is Nothing on a
      // clean machine.
      if (Quiet)
      {
        switch (bootstrapperAction)
        {
          case Actions.InstallWelcome:
          case Actions.PassiveInstall:
            rc = PreferredComponents;
            break;
          case Actions.InstallOrUpdateMaintenance:
            rc = Components.Nothing;
            break;
          default:
            rc = Components.Nothing;
            break;
        }
      }
      else
      {
        rc = InstalledPackages;
      }
      return rc;
    }

    public override string GetInstallLocation()
    {
      IEnumerable<ProductInstallation> collection = null;
      // Without the HealthMonitor bit no query is made, so the method returns an empty string.
      if (InstalledPackages.HasFlag(Components.HealthMonitor))
      {
        collection = ProductInstallation.GetRelatedProducts("{D8B52EDC-6A27-47CA-B283-FACB919D4C4D}");
        Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: PrepareHandler:GetInstallLocation verification service detected");
      }
      
      if (collection == null || !collection.Any<ProductInstallation>())
      {
        Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: PrepareHandler:GetInstallLocation components not detected");
        return string.Empty;
      }

      // The product with the highest ProductVersion wins: products at 1.0 and 2.0 give the 2.0
      // location.
      return collection.OrderBy<ProductInstallation, Version>(x => x.ProductVersion).Last<ProductInstallation>().InstallLocation;

    }
  }
}
