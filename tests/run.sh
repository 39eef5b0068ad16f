#!/bin/bash
# Runs the built tests: each class that shows WinForms windows in a test process of its own
# (Mono's WinForms keeps to one UI thread per process), the rest together. Run under xvfb-run -a.
cd "$(dirname "$0")"
ui="P021 P035 P036 P037 P055"
rc=0
rest=""
for c in $ui; do rest="$rest&FullyQualifiedName!~Tests.$c."; done
dotnet test Tests.csproj --no-build "$@" --filter "${rest#&}" || rc=1
for c in $ui; do
  dotnet test Tests.csproj --no-build "$@" --filter "FullyQualifiedName~Tests.$c." || rc=1
done
exit $rc
