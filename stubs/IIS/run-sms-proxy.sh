#!/bin/sh
# Starts the SMS proxy (008) under the IIS stand-in at http://127.0.0.1:${1:-8733}/SmsProxy/SmsService.svc
# Deploys like an installer would: the proxy's build output is the application folder (with
# SmsService.svc, web.config, SmsServiceConfiguration.xml), the plugin stand-ins go beside it, and the
# registry instance key (SmsProxyService\1/SmsProxy) comes from 008's registry folder (Mono's file registry).
set -e
ROOT=$(cd "$(dirname "$0")/../.." && pwd)
APP="$ROOT/NortaVio.DSS.SmsProxy.Service/bin/Debug"
dotnet build -nologo -v q "$ROOT/NortaVio.DSS.SmsProxy.Service/NortaVio.DSS.SmsProxy.Service.csproj"
dotnet build -nologo -v q "$ROOT/stubs/SmsPlugins/NortaVio.Stubs.SmsPlugins.csproj"
dotnet build -nologo -v q "$ROOT/stubs/IIS/Host/NortaVio.Stubs.IisHost.csproj"
cp "$ROOT/stubs/SmsPlugins/bin/Debug/NortaVio.Stubs.SmsPlugins.dll" "$APP/"
export MONO_REGISTRY_PATH="$ROOT/NortaVio.DSS.SmsProxy.Service/registry"
exec mono "$ROOT/stubs/IIS/Host/bin/Debug/IisHost.exe" "$APP" 1 SmsProxy "${1:-8733}"
