/*
 * Drives the upgrade screen shown when a related bundle is found, and guards the move to the
 * upgrade. On load it compares this bundle's version with the newest related full bundle and
 * blocks the upgrade when that bundle is the same or newer. Otherwise it stores the install
 * location in INSTALLLOCATION and lists each detected package with its planned action, and
 * isUpgradeEnabled records whether any package will change. Continue runs IsLegalUpgrade, which
 * first handles modified non-versioned files through CheckNonVersionFiles and then checks the
 * installed version against a fixed list, asking the user when it is unlisted. It then switches to
 * InstallUpdate and CheckBeforeUpgradePage.
 */
using NortaVio.DSS.Bootstrapper.Common;
using NortaVio.DSS.Bootstrapper.Common.Pages;
using NortaVio.DSS.Bootstrapper.Common.Properties;
using NortaVio.DSS.Bootstrapper.HmWixBA.Constants;
using NortaVio.DSS.Bootstrapper.HmWixBA.Handlers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
  internal class HmUpgradePage : UpgradePage
  {
    protected override void Page_Loaded(object sender, RoutedEventArgs e)
    {
      // LastFullBundleInfo is the newest non-patch related bundle found by HmPrepareHandler during
      // detection.
      Version upgradeBundleVersion = ((MainView) Parent).PHandler.LastFullBundleInfo.Version;
      int versionComparison = ((MainView) Parent).InstHandler.Bootstrapper.Engine.VersionVariables["WixBundleVersion"].CompareTo(upgradeBundleVersion);
      // A result of zero or less means this bundle is not newer: 2.0 against an installed 2.0
      // gives 0, and 1.0 against 2.0 gives -1.
      if (versionComparison <= 0)
      {
        UpgradeComponentGrid.Visibility = Visibility.Collapsed;
        UpgradeInfoTxtBlock.Text = "Обновление продукта невозможно.";
        if (versionComparison == 0)
        {
          UpgradeInfoTxtBlock.Text += " КриптоПро Центр Мониторинга уже установлен.";
        }
        else
        {
          UpgradeInfoTxtBlock.Text += " Установлена более поздняя версия продукта.";
        }
        SwitchFinishButton();
      }
      else
      {
        // Without an install location the upgrade cannot proceed, so the page offers only Finish.
        if (!PrepareUpgradeSettings())
        {
          SwitchFinishButton();
        }
        else
        {
          foreach (KeyValuePair<string, PackageInfo> package in ((MainView) Parent).PHandler.Packages)
          {
            UpgradeComponentInfo info = new UpgradeComponentInfo();
            info.ComponentName = package.Value.DisplayName;
            if (package.Value.Version.Equals(new Version(0, 0, 0, 0)))
              info.VersionName = string.Empty;
            else
              info.VersionName = package.Value.Version.ToString();
            // Update, install and remove each enable the upgrade. None and Downgrade leave the
            // package unchanged.
            switch (package.Value.Operation)
            {
              case RelatedOperation.MinorUpdate:
              case RelatedOperation.MajorUpgrade:
                info.ActionName = "Обновление";
                isUpgradeEnabled = true;
                break;
              case RelatedOperation.Install:
                info.ActionName = "Установка";
                isUpgradeEnabled = true;
                break;
              case RelatedOperation.Remove:
                info.ActionName = "Удаление";
                isUpgradeEnabled = true;
                break;
              case RelatedOperation.None:
                info.ActionName = "Не изменять";
                break;
              case RelatedOperation.Downgrade:
                info.ActionName = "Не изменять";
                break;
              default:
                info.ActionName = package.Value.Operation.ToString();
                break;
            }
            upgradeComponentCollection.Add(info);
          }
          // If no package will change, Continue becomes Finish.
          if (isUpgradeEnabled) return;
          SwitchFinishButton();
        }
      }
    }

    protected override void ContinueButton_Click(object sender, RoutedEventArgs e)
    {
      MainView parent = (MainView) Parent;
      // The flag was set on load when at least one package will change; if it was never set,
      // Continue exits the installer.
      if (isUpgradeEnabled)
      {
        if (!IsLegalUpgrade())
        {
          // A rejected check turns Continue into Finish, so the next click quits.
          isUpgradeEnabled = false;
          SwitchFinishButton();
        }
        else
        {
          // The update action must be set before leaving, because the following pages run under
          // it.
          parent.InstHandler.BootstrapperAction = Actions.InstallUpdate;
          parent.Content = new CheckBeforeUpgradePage();
        }
      }
      else
      {
        parent.PHandler.Bootstrapper.Engine.Quit(1638);
        ((MainView) Parent).Close();
      }
    }

    private bool PrepareUpgradeSettings()
    {
      Version upgradeBundleVersion = ((MainView) Parent).PHandler.LastFullBundleInfo.Version;
      // Casts Parent to HmMainView, so this page works only under that view.
      string installLocation = ((HmMainView) Parent).PHandler.GetInstallLocation();
      if (string.IsNullOrEmpty(installLocation))
      {
        string errorMessge = string.Format(Common.Properties.Resources.ERRMSG_GET_INSTALLDIR_FAILED, upgradeBundleVersion.ToString());
        UpgradeInfoTxtBlock.Text = string.Format(Common.Properties.Resources.ERRMSG_PREPARE_UPGRADE_FAILED, errorMessge);
        return false;
      }
      ((MainView) Parent).PHandler.Bootstrapper.Engine.StringVariables["INSTALLLOCATION"] = installLocation;
      return true;
    }

    private bool CheckNonVersionFiles()
    {
      HmPrepareHandler ph = (HmPrepareHandler) ((HmMainView) Parent).PHandler;
      Components installedPackages = ph.InstalledPackages;
      string installDir = (ph).GetInstallLocation();
      if (string.IsNullOrEmpty(installDir))
      {
        ph.Bootstrapper.Engine.Log(LogLevel.Standard, "ERROR: CheckNonVersionFiles: get install location return empty path");
        return false;
      }
      // A trailing backslash keeps the path join correct: C:\App becomes C:\App\HealthMonitor.
      if (!installDir.EndsWith(@"\"))
        installDir += @"\";
      List<NonVersionFileChecker> modifiedFilesList = new List<NonVersionFileChecker>();
      if (!((installedPackages).HasFlag(Components.HealthMonitor)))
        return false;
      ph.Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: CheckNonVersionFiles: check HealthMonitor files");
      NonVersionFileChecker hmChecker = new NonVersionFileChecker(installDir + "HealthMonitor");
      // The monitoring tool's config file is skipped, so changes to it never trigger the prompt or
      // its deletion.
      hmChecker.ExcludedFiles = new string[] { "NortaVio.DSS.MonitoringTool.exe.config" };
      hmChecker.CheckFiles();
      if (hmChecker.IsModifiedFilesExist)
      {
        ph.Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: CheckNonVersionFiles: HealthMonitor has modified non-version files");
        modifiedFilesList.Add(hmChecker);
      }
      // True here means no modified file was found, so nothing needs deleting.
      if (modifiedFilesList.Count == 0)
        return true;
      foreach (var checker in modifiedFilesList)
      {
        foreach (string file in checker.ModifiedFiles)
          ph.Bootstrapper.Engine.Log(LogLevel.Standard, $"WARNING: Non-version modified file: {file}");
      }
      // Cancel keeps the files and stops the upgrade. OK goes on to delete them.
      if (MessageBox.Show(NortaVio.DSS.Bootstrapper.HmWixBA.Properties.Resources.WarningMsgNonVersionModifiedFilesFound, 
        "Обновление", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
      {
        ph.Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: CheckNonVersionFiles: user cancel files to be removed");
        return false;
      }
      List<string> filesRemainList = new List<string>();
      foreach (var checker in modifiedFilesList)
      {
        // Files from a checker whose deletion fails are collected. The check passes only if no
        // such file remains.
        if (!checker.DeleteModifiedFiles())
        {
          ph.Bootstrapper.Engine.Log(LogLevel.Standard, "ERROR: CheckNonVersionFiles: remove non-version files failed");
          filesRemainList.AddRange(checker.ModifiedFiles);
        }
      }
      foreach (string file in filesRemainList)
        ph.Bootstrapper.Engine.Log(LogLevel.Standard, $"ERROR: Non-version modified file after remove: {file}");
      return filesRemainList.Count == 0;
    }

    private bool IsLegalUpgrade()
    {
      // Bundle versions that an upgrade accepts without asking. Equals also compares the build and
      // revision parts, so the match must be exact.
      List<Version> updDedicatedVersions = new List<Version> {
        new Version(1, 0, 1371, 0),
        new Version(1, 0, 1395, 0),
        new Version(1, 0, 1467, 0),
        new Version(2, 0, 1555, 0),
        new Version(2, 0, 1660, 0),
        new Version(2, 0, 2708, 0)
      };


      Version relatedBundleVersion = ((MainView) Parent).PHandler.LastFullBundleInfo.Version;
      Version currentBundleVersion = ((MainView) Parent).InstHandler.Bootstrapper.Engine.VersionVariables["WixBundleVersion"];

      // Runs before the version checks, so any files it deletes stay deleted whatever the later
      // prompts decide.
      if (!CheckNonVersionFiles())
        return false;

      var mView = (HmMainView) Parent;
      if (updDedicatedVersions.Exists(x => x.Equals(relatedBundleVersion)))
      {
        mView.PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: IsLegalUpgrade: upgrade is legal");
        return true;
      }

      if (updDedicatedVersions[updDedicatedVersions.Count - 1].CompareTo(relatedBundleVersion) < 0)
      {
        if (MessageBox.Show(string.Format(NortaVio.DSS.Bootstrapper.HmWixBA.Properties.Resources.WarningMsgUpgradeNotReleasedVersion,
          relatedBundleVersion.ToString(3)), "Обновление", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
        {
          mView.PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: IsLegalUpgrade: upgrade is illegal. User confirmed upgrade continue");
          return true;
        }
        else
        {
          mView.PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: IsLegalUpgrade: User canceled upgrade");
          return false;
        }
      }
      else if (updDedicatedVersions[updDedicatedVersions.Count-1].CompareTo(relatedBundleVersion) > 0)
      {
        // An unlisted version below the last entry, such as 2.0.1600.0, gets its own prompt and is
        // logged as a downgrade.
        mView.PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: IsLegalUpgrade: Down grade detected");
        if (MessageBox.Show(string.Format(NortaVio.DSS.Bootstrapper.HmWixBA.Properties.Resources.WarningMsgUpgradeIntermidiateReleasedVersion,
          relatedBundleVersion.ToString(3)), "Обновление", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
        {
          mView.PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: IsLegalUpgrade: User confirmed down grade");
          return true;
        }
        else
        {
          mView.PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "WARNING: IsLegalUpgrade: User canceled down grade");
          return false;
        }
      }

      throw new InvalidOperationException($"Обновляемая версия совпадает с последней опубликованной.Обновление не поддерживается. Версия {relatedBundleVersion.ToString(3)}");
    }
  }
}
