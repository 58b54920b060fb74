/*
 * Employee record with a required id, a nullable type id, contact text and a short? ACTIVO flag,
 * and no behaviour.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Empleado
    {
       public int IDEMPLEADO{get;set;}
       public int? IDTIPOEMPLEADO{get;set;}
        public string NOMBRE{get;set;}
        public string DOMICILIO{get;set;}
        public string TELEFONO{get;set;}
        public string OBSERVACIONES{get;set;}
        public short? ACTIVO{get;set;}
    }
}
