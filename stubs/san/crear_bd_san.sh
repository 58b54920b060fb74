#!/bin/bash
# Stand-in for the San point-of-sale database: creates a small SQLite San database with the
# tables the Valvatro.San.DataAccess readers query over the ODBC DSN: Mnlus, Inve<tienda>
# for each store or warehouse number given, and V<MMYYYY>/DV<MMYYYY> for each month given.
# Column types follow the readers' Get calls through the SQLite ODBC driver: SMALLINT is read
# with GetInt16, DOUBLE with GetDouble, INTEGER with GetInt32, DATETIME with GetDateTime.
# Rows are given as SQL on standard input (INSERT INTO ...), e.g.
#   crear_bd_san.sh /tmp/san.db "1 2" "032024" <<< "INSERT INTO Inve1 VALUES (1001, 5);"
# Usage: crear_bd_san.sh <db path> "<stores>" "<months MMYYYY>" [< rows.sql]
set -e
db="$1"; tiendas="$2"; meses="$3"
[ -n "$db" ] || { echo "Uso: $0 <ruta bd> \"<tiendas>\" \"<meses MMYYYY>\" [< filas.sql]" >&2; exit 1; }
{
  echo "CREATE TABLE IF NOT EXISTS Mnlus (Codigo DOUBLE PRIMARY KEY, Descripcion VARCHAR(40),
    Grupo1 SMALLINT DEFAULT 0, Grupo2 SMALLINT DEFAULT 0, Grupo3 SMALLINT DEFAULT 0, Departamento SMALLINT DEFAULT 0,
    Precio DOUBLE, Precio2 DOUBLE, Precio3 DOUBLE, Precio4 DOUBLE, Precio5 DOUBLE,
    PctPrecio1 DOUBLE, PctPrecio2 DOUBLE, PctPrecio3 DOUBLE, PctPrecio4 DOUBLE, PctPrecio5 DOUBLE,
    FechaP1 DATETIME, FechaP2 DATETIME, FechaP3 DATETIME, Mult_art DOUBLE, Unidad VARCHAR(10),
    UltimoCosto1 DOUBLE, UltimoCosto2 DOUBLE, UltimoCosto3 DOUBLE, Diasdeinventario SMALLINT,
    Reorden DOUBLE, Maximo DOUBLE, FechaMod DATETIME, Imps_ActV SMALLINT);"
  for t in $tiendas; do
    echo "CREATE TABLE IF NOT EXISTS Inve$t (Codigo DOUBLE PRIMARY KEY, Existencia DOUBLE);"
  done
  for m in $meses; do
    echo "CREATE TABLE IF NOT EXISTS V$m (Tienda INTEGER, VentaNo DOUBLE, Fecha DATETIME, Folio DOUBLE, Status DOUBLE, PRIMARY KEY (Tienda, VentaNo));"
    echo "CREATE TABLE IF NOT EXISTS DV$m (Tienda INTEGER, VentaNo DOUBLE, Codigo DOUBLE, Cantidad DOUBLE, Precio DOUBLE, Descuento DOUBLE,
      Imp1 DOUBLE, Imp2 DOUBLE, Imp3 DOUBLE, Imp4 DOUBLE, Imp5 DOUBLE, Costo DOUBLE);"
  done
  [ -t 0 ] || cat
} | sqlite3 "$db"
