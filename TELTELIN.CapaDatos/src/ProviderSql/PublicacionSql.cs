/*
 * Reads, saves and deletes Publicacion rows through an Entity Framework POSContext. Each method
 * creates and disposes its own context, so returned entities are detached. SaveAsync takes an
 * insert or an update path depending on the id.
 */
using TELTELIN.CapaDatos.DbContext;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PublicacionSql
    {
        public static async Task<IList<Entities.Publicacion>> GetAllAsync(string connString)
        {
            List<Entities.Publicacion> qry;
            try
            {
                using (POSContext db = new POSContext(connString))
                {
                    qry = await db.Publicaciones.ToListAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return qry;
        }

        public static async Task<int> SaveAsync(Entities.Publicacion item, string connString)
        {
            int result = 0;

            try
            {
                using (POSContext db = new POSContext(connString))
                {
                    // A positive id is treated as an existing row. Attaching it and marking it
                    // Modified makes EF write every mapped column without loading the row first.
                    if (item.IDPUBLICACION > 0)
                    {
                        db.Publicaciones.Attach(item);
                        db.Entry(item).State = EntityState.Modified;
                    }
                    else
                    {
                        db.Publicaciones.Add(item);
                    }
                    // The id is read after the save, so any key EF fills in on insert is returned.
                    // The method returns 0 when nothing was written.
                    result = await db.SaveChangesAsync() > 0 ? item.IDPUBLICACION : 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public static async Task<int> DeleteAsync(int id, string connString)
        {
            int result = 0;

            try
            {
                using (POSContext db = new POSContext(connString))
                {

                    // FindAsync returns null when no row has this id, and Remove then receives
                    // null.
                    var item = await db.Publicaciones.FindAsync(id);
                    db.Publicaciones.Remove(item);

                    // Returns the number of rows EF reports as affected.
                    result = await db.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
    }
}
