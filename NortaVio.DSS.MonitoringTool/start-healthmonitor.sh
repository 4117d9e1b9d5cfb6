#!/usr/bin/env bash
# Builds the Health Monitor, lays out its install folder and starts the service DssHealthMonitor
# under mono-service in Xvfb (the checks are WinForms controls). SIGTERM to the service stops it:
#   kill -TERM $(cat "$HM_ROOT/DssHealthMonitor.lock")
# HM_ROOT (default /tmp/dss-healthmonitor) holds:
#   HM/HealthMonitor/   the install folder: exe, NortaVio.DSS.MonitoringTool.exe.config, DefaultModeConfig.xml,
#                       MinModeConfig.xml, SmsConfig.xml, the migrator (NortaVio.DSS.MonitoringTool.Migrator.exe),
#                       Tests/, Plugins/ (stubs/SmsPlugins), Cache/, Dss/ and
#                       libadvapi32.so (stubs/advapi32); the SMS plugin stand-in writes each SMS to sms-sent.txt here
#   DSS/                the signature server's install folder ({SignServer,STS,Frontend,AnalyticsService,MyDssServerInternal}/bin)
#   EventLog/           the event log store (EVENTLOG_STORE, stubs/System.Diagnostics.Eventing.Reader)
#   registry/           Mono's registry (MONO_REGISTRY_PATH) with the Windows Installer registrations of
#                       HealthMonitor (InstallLocation HM/) and SignatureServer (InstallLocation DSS/) that MsiManager reads
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="${HM_ROOT:-/tmp/dss-healthmonitor}"
hm="$root/HM/HealthMonitor"

dotnet build "$here/NortaVio.DSS.MonitoringTool.csproj" -nologo -v q
mkdir -p "$hm"/{Tests,Plugins,Cache,Dss} "$root/EventLog"
# The logs that exist on a Windows machine with the Health Monitor's manifest registered, each with a first
# event as on Windows (the senders start watching a log at its last event).
for log in Application System NortaVio-DSS-HealthMonitor_Admin NortaVio-DSS-HealthMonitor_Operational; do
    [ -s "$root/EventLog/$log.xml" ] || echo "<Event><System><Provider Name='EventLog'/><EventID>6005</EventID><Level>4</Level><TimeCreated SystemTime='$(date -u +%Y-%m-%dT%H:%M:%S.0000000Z)'/><EventRecordID>1</EventRecordID><Channel>${log/_//}</Channel><Computer>$(hostname)</Computer></System><RenderingInfo><Message>Журнал событий создан.</Message><Level>Information</Level></RenderingInfo></Event>" > "$root/EventLog/$log.xml"
done
for d in SignServer STS Frontend AnalyticsService MyDssServerInternal; do mkdir -p "$root/DSS/$d/bin"; done
# Configs are copied once: the service writes InstallDate into its exe.config on the first run.
for f in NortaVio.DSS.MonitoringTool.exe.config DefaultModeConfig.xml MinModeConfig.xml; do
    [ -e "$hm/$f" ] || cp "$here/bin/Debug/$f" "$hm/"
done
find "$here/bin/Debug" -maxdepth 1 -type f ! -name '*.config' ! -name '*ModeConfig.xml' -exec cp {} "$hm/" \;
# The config migrator (007) beside the service, as the installer puts it, with the console library it reads.
dotnet build "$here/../NortaVio.DSS.MonitoringTool.Migrator/NortaVio.DSS.MonitoringTool.Migrator.csproj" -nologo -v q
cp "$here/../NortaVio.DSS.MonitoringTool.Migrator/bin/Debug/"NortaVio.DSS.MonitoringTool.{Migrator.exe,Migrator.exe.config,Controller.dll} "$hm/"
# The SMS gateway plugin stand-in the SMS sender loads from Plugins/ (SmsConfig.xml names it).
dotnet build "$here/../stubs/SmsPlugins/NortaVio.Stubs.SmsPlugins.csproj" -nologo -v q
cp "$here/../stubs/SmsPlugins/bin/Debug/NortaVio.Stubs.SmsPlugins.dll" "$hm/Plugins/"
gcc -shared -fPIC -o "$hm/libadvapi32.so" "$here/../stubs/advapi32/advapi32.c"

register() { # product name, product code, install location
    local key="$root/registry/LocalMachine/software/microsoft/windows/currentversion/uninstall/$2"
    mkdir -p "$key"
    cat > "$key/values.xml" <<XML
<values>
<value name="DisplayName" type="string">$1</value>
<value name="InstallLocation" type="string">$3</value>
<value name="DisplayVersion" type="string">1.17.0.91</value>
</values>
XML
}
register HealthMonitor "{6a1c8f3e-0f0e-4d43-9a57-2b8d1f0c5e11}" "$root/HM"
register SignatureServer "{0b7d2e64-5c3a-4f1e-8e9d-7a6b5c4d3e22}" "$root/DSS"

export MONO_REGISTRY_PATH="$root/registry" EVENTLOG_STORE="$root/EventLog"
cd "$hm"
exec xvfb-run -a mono-service --no-daemon -l:"$root/DssHealthMonitor.lock" -n:DssHealthMonitor NortaVio.DSS.MonitoringTool.exe
