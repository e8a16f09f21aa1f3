#!/usr/bin/env bash
# Builds every part of LorraZo and runs the tests (under Mono, by dotnet test).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build LorraZo.sln -nologo -v q
dotnet test tests/LorraZo.Tests/LorraZo.Tests.csproj --no-build -nologo -v q
