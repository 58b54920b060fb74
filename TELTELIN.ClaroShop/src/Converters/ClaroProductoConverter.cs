/*
 * An empty class that declares no members and performs no conversion.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;

using static System.String;

namespace TELTELIN.ClaroShop.Converters
{
    public class ClaroProductoConverter
    {
    }
}
