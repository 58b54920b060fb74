using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELTELIN.Sync.App
{
    /// <summary>
    /// Loads product images by code.
    /// </summary>
    public static class ImagenUtil
    {
        /// <summary>
        /// Image type of the online shop's product images (TBAIMAGEN.IDTIPOIMAGEN).
        /// </summary>
        private const int TipoImagenProducto = 2;

        private static readonly string[] Extensiones = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// Registers as a product image each image in the folder whose name, without extension, is
        /// a product code. Images already registered with the same path are skipped. Returns the
        /// number of images inserted.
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
