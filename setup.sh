#!/usr/bin/env bash
# Installs what the build, the tests and the program need on a fresh Debian machine (as root),
# and unpacks the test Outlook files of pst-extractor@1.12.0 into testdata/ (git-ignored).
set -euo pipefail
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
apt-get update -q
apt-get install -y -q mono-devel xvfb libpff1 pff-tools ewf-tools xdotool imagemagick poppler-utils fonts-dejavu-core
if [ ! -f testdata/package/example/testdata/pstextractortest@outlook.com.ost ]; then
  mkdir -p testdata
  (cd testdata && npm pack pst-extractor@1.12.0 && tar xzf pst-extractor-1.12.0.tgz package/example/testdata)
fi
