/*
 * Declares TransferenciaArt as an empty class with no members.
 */
using System.Data.Odbc;

namespace Valvatro.San.DataAccess
{
    public class TransferenciaArt
    {
    }
}
