#!/bin/bash
# Runs the built tests: each namespace that shows WinForms windows in a test process of its own
# (Mono's WinForms keeps to one UI thread per process; the add-ins' AppDomains stay loaded), and
# each test class of the namespaces in "each" in its own process too, or each test of the classes
# in "alone" (an add-in AppDomain per test, which must not share the process with another: with
# others left loaded, a new one's open machine.config was closed under it by a closer not found);
# the rest together. Run under xvfb-run as the README says (-noreset: no Xvfb reset between processes).
cd "$(dirname "$0")"
# The tests keep settings, registry and documents under HOME: each test process starts from a new
# one (a document downloaded by one class would otherwise be found by the next under its number).
export NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
homes="$(mktemp -d)"
trap 'rm -rf "$homes"' EXIT
export HOME="$homes/rest"
mkdir -p "$HOME"
ui="P011 P019 P021 P035 P036 P037 P048 P053 P055 P059"
each="013_ComdaldaTiaWorkOfficeAddIn 060_ComdaldaTiaiwAddinExtension"
alone="013_ComdaldaTiaWorkOfficeAddIn/AddInJobsTests.cs"
filters=""
for c in $ui; do filters="$filters Tests.$c."; done
for d in $each; do
  for f in $d/*.cs; do
    grep -qE '\[(Fact|Theory)' "$f" || continue
    class="Tests.P${d:0:3}.$(basename "$f" .cs)."
    if [[ " $alone " == *" $f "* ]]; then
      for m in $(grep -oE '^        public void \w+\(' "$f" | sed -E 's/.* (\w+)\(/\1/'); do filters="$filters $class$m"; done
    else
      filters="$filters $class"
    fi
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
