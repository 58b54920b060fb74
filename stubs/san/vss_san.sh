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
# A database file is copied beside the destination and renamed over it, so a reader that still
# has the previous copy open (the stock and sales imports may run at once) keeps a whole file.
if [ -f "$origen" ]; then copiar() { cp -f "$origen" "$destino.$$" && mv -f "$destino.$$" "$destino"; }
else copiar() { cp -R -f -T "$origen" "$destino"; }; fi
if copiar; then
  echo "Copia de la base de datos San (sucursal $sucursal, almacén $almacen) creada con éxito..."
else
  echo "Error: no fue posible copiar '$origen' a '$destino'"
  exit 1
fi
