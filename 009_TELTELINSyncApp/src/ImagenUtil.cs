using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELTELIN.Sync.App
{
    /// <summary>
    /// Carga de imágenes de productos por código.
    /// </summary>
    public static class ImagenUtil
    {
        /// <summary>
        /// Tipo de imagen de los productos de la tienda en línea (TBAIMAGEN.IDTIPOIMAGEN).
        /// </summary>
        private const int TipoImagenProducto = 2;

        private static readonly string[] Extensiones = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// Registra como imagen de producto cada imagen de la carpeta cuyo nombre, sin extensión, es
        /// un código del producto. Las que ya están registradas con la misma ruta se omiten. Devuelve
        /// el número de imágenes insertadas.
        /// </summary>
        public static int CargarImagenes(string ruta, string connString)
        {
            int imagenesInsertadas = 0;
            foreach (string archivo in Directory.GetFiles(ruta))
            {
                if (!Extensiones.Contains(Path.GetExtension(archivo).ToLowerInvariant())) continue;

                Producto producto = ProductoSql.GetByCodigo(Path.GetFileNameWithoutExtension(archivo), connString);
                if (producto == null) continue;

                List<Imagen> imagenes = ImagenSql.GetAllByProductoId(producto.IDPRODUCTO, connString);
                if (imagenes.Any(i => i.RUTA == archivo)) continue;

                var imagen = new Imagen()
                {
                    RUTA = archivo,
                    IDPRODUCTO = producto.IDPRODUCTO,
                    IDTIPOIMAGEN = TipoImagenProducto,
                    ACTIVO = true,
                    ORDEN = (short)(imagenes.Count + 1),
                    IMAGEKEY = Guid.NewGuid()
                };
                if (ImagenSql.Insert(imagen, connString) > 0) imagenesInsertadas++;
            }
            return imagenesInsertadas;
        }
    }
}
