#!/bin/bash
# Stand-in for the engine's Windows printers (cheque printer, overflow printer and the PDF-XChange PDF printer driver's queue): CUPS queues whose device is cups-pdf, so every printed document lands as a PDF file in /var/spool/zalvario/<queue>.
# Run as root; idempotent. Queue -> cups-pdf instance (reads /etc/cups/cups-pdf-<instance>.conf) -> folder.
set -euo pipefail

QUEUES=("Cheque" "Overflow" "PDF-XChange 4.0 - Zalvario")
INSTANCES=("cheque" "overflow" "pdfxchange")
SPOOL=/var/spool/zalvario

# 1. Packages (apt only when something is missing).
missing=()
for p in cups printer-driver-cups-pdf ghostscript poppler-utils; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q 'install ok installed' || missing+=("$p")
done
if [ ${#missing[@]} -gt 0 ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y --no-install-recommends cups printer-driver-cups-pdf ghostscript poppler-utils
fi

# 2. One cups-pdf instance and output folder per queue (cups-pdf rereads its conf for every job).
for i in "${!QUEUES[@]}"; do
  inst=${INSTANCES[$i]}
  mkdir -p "$SPOOL/$inst"
  chmod 0777 "$SPOOL/$inst"   # gs runs as the submitting user (or nobody for anonymous jobs)
  printf '%s\n' "Out $SPOOL/$inst" "AnonDirName $SPOOL/$inst" "Label 1" "TitlePref 1" \
    "UserUMask 0000" "AnonUMask 0000" > "/etc/cups/cups-pdf-$inst.conf"
done

# 3. Queues: written into printers.conf while cupsd is stopped (lpadmin refuses names with spaces).
configured=yes
for i in "${!QUEUES[@]}"; do
  grep -qxF "<Printer ${QUEUES[$i]}>" /etc/cups/printers.conf 2>/dev/null &&
  grep -qxF "DeviceURI cups-pdf:/${INSTANCES[$i]}" /etc/cups/printers.conf &&
  [ -s "/etc/cups/ppd/${QUEUES[$i]}.ppd" ] || configured=no
done
# PDFs sent by `lp` are turned into PostScript first; poppler's pdftocairo keeps the text extractable
# (the default ghostscript route gives Type 3 fonts that pdftotext cannot read).
n=$(grep -cxF 'Option pdftops-renderer pdftocairo' /etc/cups/printers.conf 2>/dev/null || true)
[ "${n:-0}" -ge 3 ] || configured=no
if [ $configured = no ]; then
  pid=$(pidof cupsd || true)
  if [ -n "$pid" ]; then
    kill $pid
    while kill -0 $pid 2>/dev/null; do sleep 0.2; done
  fi
  touch /etc/cups/printers.conf
  drop=$(printf '<Printer %s>|' "${QUEUES[@]}")
  { awk -v drop="|$drop" '{ l = $0; sub(/^<DefaultPrinter /, "<Printer ", l) }
      index(drop, "|" l "|") {skip = 1}  !skip {print}  /^<\/Printer>/ {skip = 0}' /etc/cups/printers.conf
    for i in "${!QUEUES[@]}"; do
      q=${QUEUES[$i]}
      /usr/lib/cups/daemon/cups-driverd cat drv:///sample.drv/generic.ppd 2>/dev/null > "/etc/cups/ppd/$q.ppd"
      printf '%s\n' "<Printer $q>" "Info $q (cups-pdf -> $SPOOL/${INSTANCES[$i]})" \
        "MakeModel Generic PostScript Printer" "DeviceURI cups-pdf:/${INSTANCES[$i]}" \
        "State Idle" "Accepting Yes" "Shared No" "ErrorPolicy abort-job" \
        "Option pdftops-renderer pdftocairo" "</Printer>"
    done
  } > /etc/cups/printers.conf.new
  chown root:lp /etc/cups/printers.conf.new
  chmod 0600 /etc/cups/printers.conf.new
  mv /etc/cups/printers.conf.new /etc/cups/printers.conf
fi

# 4. Start cupsd (no systemd: it daemonizes) and wait for the queues.
pidof cupsd >/dev/null || /usr/sbin/cupsd
for _ in $(seq 150); do
  out=$(lpstat -p 2>/dev/null || true)
  ok=yes
  for q in "${QUEUES[@]}"; do grep -qF "printer $q " <<<"$out" || ok=no; done
  [ $ok = yes ] && break
  sleep 0.2
done
[ $ok = yes ] || { echo "cupsd did not list the queues" >&2; exit 1; }
for q in "${QUEUES[@]}"; do cupsenable "$q"; cupsaccept "$q"; done
lpstat -p
