#!/usr/bin/env bash
# Opens the Health Monitor console (the snap-in NortaVio.DSS.MonitoringTool.Controller.dll) in the MMC stand-in
# (stubs/mmc) under Xvfb, on the Health Monitor's install folder HM_ROOT/HM/HealthMonitor, laid out as
# NortaVio.DSS.MonitoringTool/start-healthmonitor.sh lays it out (the service and the console share it).
# DISPLAY set: the console opens there instead of a new Xvfb.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="${HM_ROOT:-/tmp/dss-healthmonitor}"
hm="$root/HM/HealthMonitor"
svc="$here/../NortaVio.DSS.MonitoringTool"

dotnet build "$here/NortaVio.DSS.MonitoringTool.Controller.csproj" -nologo -v q
dotnet build "$here/../stubs/mmc/mmc.csproj" -nologo -v q
dotnet build "$here/../stubs/SmsPlugins/NortaVio.Stubs.SmsPlugins.csproj" -nologo -v q
mkdir -p "$hm"/{Tests,Plugins,Cache,Dss,Containers}
for d in SignServer STS Frontend AnalyticsService MyDssServerInternal; do mkdir -p "$root/DSS/$d/bin"; done
for f in NortaVio.DSS.MonitoringTool.exe.config DefaultModeConfig.xml MinModeConfig.xml; do
    [ -e "$hm/$f" ] || cp "$svc/bin/Debug/$f" "$hm/"
done
# SMS settings: the SMS proxy's plain configuration (file plugin of stubs/SmsPlugins, in Plugins/).
[ -e "$hm/SmsConfig.xml" ] || cp "$here/../NortaVio.DSS.SmsProxy.Service/SmsServiceConfiguration.xml" "$hm/SmsConfig.xml"
cp "$here/../stubs/SmsPlugins/bin/Debug/NortaVio.Stubs.SmsPlugins.dll" "$hm/Plugins/"
for d in "$svc/bin/Debug" "$here/bin/Debug" "$here/../stubs/mmc/bin/Debug"; do
    find "$d" -maxdepth 1 -type f ! -name '*.config' ! -name '*ModeConfig.xml' -exec cp {} "$hm/" \;
done

register() { # product name, product code, install location (Windows Installer registrations MsiManager reads)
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
register DSSServer "{0b7d2e64-5c3a-4f1e-8e9d-7a6b5c4d3e23}" "$root/DSS"

export MONO_REGISTRY_PATH="$root/registry"
cd "$hm"
if [ -n "${DISPLAY:-}" ]; then exec mono mmc.exe NortaVio.DSS.MonitoringTool.Controller.dll; fi
exec xvfb-run -a mono mmc.exe NortaVio.DSS.MonitoringTool.Controller.dll
