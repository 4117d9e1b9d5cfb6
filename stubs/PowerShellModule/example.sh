#!/bin/sh
# Runs the example module in the PowerShell host stand-in under Mono: writes a Signing Service instance
# "Main" (site 1, application SignService) into Mono's file-backed registry, the way an installer would,
# then sets its database connection string and reads it back. Usage: sh stubs/PowerShellModule/example.sh
set -e
here=$(cd "$(dirname "$0")" && pwd)
bin="$here/bin/Debug"
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$(mktemp -d)}"
# Mono stores a key "1/SignService" as the nested folders 1/signservice.
base="$MONO_REGISTRY_PATH/LocalMachine/software/wow6432node/nortavio/dss/signingservice"
mkdir -p "$base/1/signservice"
printf '<values>\n<value name="InstanceCount" type="int">1</value>\n<value name="" type="string">1/SignService</value>\n</values>\n' > "$base/values.xml"
printf '<values>\n<value name="DisplayName" type="string">Main</value>\n</values>\n' > "$base/1/signservice/values.xml"
ps() { mono "$bin/pwsh-standin.exe" -Module "$bin/NortaVio.DSS.PowerShell.Example.dll" "$@"; }
ps Set-DssRegistryProperties -DBConnection "Data Source=127.0.0.1;Initial Catalog=DssSigning;Integrated Security=True"
ps Get-DssRegistryProperties
