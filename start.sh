#!/bin/bash
# Starts TELTELIN Sucursales (TELTELIN.Sync.App) under Mono with the stand-ins of stubs/: the SQL Server
# stand-in (catalogs POS and NUBE from TELTELIN.CapaDatos/Sql/POS.sql and stubs/seed), the web hosts (cloud API,
# WooCommerce, marketplaces, GoDaddy, address lookup, connectivity proxy) and the San DSN.
# Without a desktop it runs under Xvfb with trayer as the tray. Data and the program's saved
# settings live in $DATA (.data by default). Ports: SQL_PORT (1433), WEB_PORT (5080), PROXY_PORT (5081).
set -e
cd "$(dirname "$0")"
ROOT=$PWD
DATA=${DATA:-$ROOT/.data}
SQL_PORT=${SQL_PORT:-1433} WEB_PORT=${WEB_PORT:-5080} PROXY_PORT=${PROXY_PORT:-5081}
mkdir -p "$DATA/sql" "$DATA/web" "$DATA/san" "$DATA/seed"
dotnet build TELTELIN.slnx -nologo -v q

# The seeds point at 127.0.0.1:5080 and the default SQL port; other ports are written in here.
for s in POS NUBE; do
  sed "s|127.0.0.1:5080|127.0.0.1:$WEB_PORT|g; s|Data Source=127.0.0.1;|Data Source=127.0.0.1,$SQL_PORT;|g" stubs/seed/$s.sql > "$DATA/seed/$s.sql"
done
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStub.dll --port $SQL_PORT --data "$DATA/sql" \
  --schema TELTELIN.CapaDatos/Sql/POS.sql --seed POS="$DATA/seed/POS.sql" --seed NUBE="$DATA/seed/NUBE.sql" > "$DATA/sql.log" 2>&1 &
dotnet stubs/WebHosts/bin/Debug/net10.0/WebHosts.dll --urls http://127.0.0.1:$WEB_PORT --proxy-port $PROXY_PORT \
  --data "$DATA/web" --cloud-db "$DATA/sql/NUBE.db" > "$DATA/web.log" 2>&1 &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
until grep -q listening "$DATA/sql.log" 2>/dev/null && grep -q listening "$DATA/web.log" 2>/dev/null; do sleep 0.5; done
# The marketplace accounts of the seed, as the sellers' consent would register them.
curl -s -o /dev/null -X POST http://127.0.0.1:$WEB_PORT/_admin/meli/grants -H 'Content-Type: application/json' \
  -d '{"user_id":"123456","refresh_token":"TG-prueba","client_id":"meli-client-id","client_secret":"meli-client-secret"}'
curl -s -o /dev/null -X POST http://127.0.0.1:$WEB_PORT/_admin/linio/users -H 'Content-Type: application/json' \
  -d '{"UserID":"linio@tienda.example","ApiKey":"linio-api-key"}'
curl -s -o /dev/null -X POST http://127.0.0.1:$WEB_PORT/_admin/claro/keys -H 'Content-Type: application/json' \
  -d '{"publicKey":"claro-public-key","privateKey":"claro-private-key"}'

# San: origin database (two products, last month's sales) and the DSN over the VSS copy.
MES=$(date -d "$(date +%Y-%m-15) -1 month" +%m%Y)
[ -f "$DATA/san/origen.db" ] || sed "s/@MES@/$MES/g; s/@FECHA@/$(date -d "$(date +%Y-%m-15) -1 month" +%Y-%m-15)/" stubs/seed/San.sql \
  | bash stubs/san/crear_bd_san.sh "$DATA/san/origen.db" "1 2" "$MES"
sed "s|@BD_SAN@|$DATA/san/destino.db|" stubs/san/odbc.ini > "$DATA/san/odbc.ini"
export ODBCSYSINI=$ROOT/stubs/san ODBCINI=$DATA/san/odbc.ini

export MONO_IOMAP=all MONO_WINFORMS_XIM_STYLE=disabled LANG=C.UTF-8 XDG_DATA_HOME=$DATA/home
export http_proxy=http://127.0.0.1:$PROXY_PORT no_proxy=127.0.0.1,localhost
# The window shows no GoDaddy API nor address lookup URL (the Dominios tab is detached): the saved
# settings point them at the stand-ins.
for f in "$DATA"/home/TELTELIN/*/user.config; do
  [ -f "$f" ] && sed -i "/name=\"GoDaddyApiUrl\"/{n;s|<value>.*</value>|<value>http://127.0.0.1:$WEB_PORT/godaddy</value>|}
    /name=\"IpPublicaUrl\"/{n;s|<value>.*</value>|<value>http://127.0.0.1:$WEB_PORT/ip</value>|}" "$f"
done
if [ -z "$DISPLAY" ]; then
  export DISPLAY=:99
  Xvfb :99 -screen 0 1280x900x24 > /dev/null 2>&1 &
  sleep 1
fi
trayer --edge bottom --align right --widthtype pixel --width 120 --height 24 > /dev/null 2>&1 &
cd TELTELIN.Sync.App/bin/Debug/net48
mono TELTELIN.Sync.App.exe
