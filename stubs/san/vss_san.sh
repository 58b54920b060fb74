#!/bin/bash
# Stand-in for the VSS snapshot tool of the San point of sale (setting RutaVssSan): the program
# starts it as `<RutaVssSan> "<origen>" "<destino>" <sucursalSanId> <almacenSanId>` (Main
# StartVssProcess) and goes on only when its output contains "éxito...". It copies the San
# database (a file, or a folder's contents) from the origin path to the destination path.
origen="$1"; destino="$2"; sucursal="$3"; almacen="$4"
if [ -z "$origen" ] || [ -z "$destino" ] || [ ! -e "$origen" ]; then
  echo "Error: no se encontró la base de datos San de origen '$origen'"
  exit 1
fi
mkdir -p "$(dirname "$destino")"
if cp -R -f -T "$origen" "$destino"; then
  echo "Copia de la base de datos San (sucursal $sucursal, almacén $almacen) creada con éxito..."
else
  echo "Error: no fue posible copiar '$origen' a '$destino'"
  exit 1
fi
