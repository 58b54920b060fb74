#!/bin/bash
# Starts TELTELIN Sucursales (009) under Mono with the stand-ins of stubs/: the SQL Server
# stand-in (catalogs POS and NUBE from 001's schema and stubs/seed), the web hosts (cloud API,
# WooCommerce, marketplaces, GoDaddy, address lookup, connectivity proxy) and the San DSN.
# Without a desktop it runs under Xvfb with trayer as the tray. Data lives in .data/.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
DATA=$ROOT/.data
mkdir -p "$DATA/sql" "$DATA/web" "$DATA/san"
dotnet build TELTELIN.slnx -nologo -v q

dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStub.dll --port 1433 --data "$DATA/sql" \
  --schema 001_TELTELINCapaDatos/Sql/POS.sql --seed POS=stubs/seed/POS.sql --seed NUBE=stubs/seed/NUBE.sql > "$DATA/sql.log" 2>&1 &
dotnet stubs/WebHosts/bin/Debug/net10.0/WebHosts.dll --urls http://127.0.0.1:5080 --proxy-port 5081 \
  --data "$DATA/web" --cloud-db "$DATA/sql/NUBE.db" > "$DATA/web.log" 2>&1 &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
until grep -q listening "$DATA/sql.log" 2>/dev/null && grep -q listening "$DATA/web.log" 2>/dev/null; do sleep 0.5; done

# San: origin database (two products, one month of sales) and the DSN over the VSS copy.
[ -f "$DATA/san/origen.db" ] || bash stubs/san/crear_bd_san.sh "$DATA/san/origen.db" "1 2" "$(date -d 'last month' +%m%Y)" < stubs/seed/San.sql
sed "s|@BD_SAN@|$DATA/san/destino.db|" stubs/san/odbc.ini > "$DATA/san/odbc.ini"
export ODBCSYSINI=$ROOT/stubs/san ODBCINI=$DATA/san/odbc.ini

export MONO_IOMAP=all MONO_WINFORMS_XIM_STYLE=disabled LANG=C.UTF-8
export http_proxy=http://127.0.0.1:5081 no_proxy=127.0.0.1,localhost
if [ -z "$DISPLAY" ]; then
  export DISPLAY=:99
  Xvfb :99 -screen 0 1280x900x24 > /dev/null 2>&1 &
  sleep 1
fi
trayer --edge bottom --align right --widthtype pixel --width 120 --height 24 > /dev/null 2>&1 &
cd 009_TELTELINSyncApp/bin/Debug/net48
mono TELTELIN.Sync.App.exe
