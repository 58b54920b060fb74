/*
 * TbaSistema is internal by default and declares no members, so instances carry no data.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    class TbaSistema
    {
       
        
    }
}
