#!/bin/bash
# Runs the built tests: each namespace that shows WinForms windows in a test process of its own
# (Mono's WinForms keeps to one UI thread per process; the add-ins' AppDomains stay loaded), and
# each test class of the namespaces in "each" in its own process too; the rest together. Run under
# xvfb-run -a.
cd "$(dirname "$0")"
# The tests keep settings, registry and documents under HOME: each test process starts from a new
# one (a document downloaded by one class would otherwise be found by the next under its number).
export NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
homes="$(mktemp -d)"
trap 'rm -rf "$homes"' EXIT
export HOME="$homes/rest"
mkdir -p "$HOME"
ui="P011 P013 P019 P021 P035 P036 P037 P048 P055 P059"
each="060_ComdaldaTiaiwAddinExtension"
filters=""
for c in $ui; do filters="$filters Tests.$c."; done
for d in $each; do
  for f in $d/*.cs; do
    grep -qE '\[(Fact|Theory)' "$f" && filters="$filters Tests.P${d:0:3}.$(basename "$f" .cs)."
  done
done
rc=0
rest=""
for c in $ui; do rest="$rest&FullyQualifiedName!~Tests.$c."; done
for d in $each; do rest="$rest&FullyQualifiedName!~Tests.P${d:0:3}."; done
timeout 1200 dotnet test Tests.csproj --no-build "$@" --filter "${rest#&}" || rc=1
for f in $filters; do
  export HOME="$homes/$f"
  mkdir -p "$HOME"
  timeout 600 dotnet test Tests.csproj --no-build "$@" --filter "FullyQualifiedName~$f" || rc=1
done
exit $rc
