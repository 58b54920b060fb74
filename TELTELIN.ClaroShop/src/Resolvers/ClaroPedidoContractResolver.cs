/*
 * Maps four C# property names to the JSON name "pedidos" when Json.NET builds contracts, and
 * leaves every other name to the default rules. A serializer using this resolver therefore reads a
 * "pedidos" key into whichever of these list properties the target type declares.
 */
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Resolvers
{
    public class ClaroPedidoContractResolver : DefaultContractResolver
    {
        private Dictionary<string, string> PropertyMappings { get; set; }

        public ClaroPedidoContractResolver()
        {
            PropertyMappings = new Dictionary<string, string>
            {
                {"listapendientes", "pedidos"},
                {"listaguiasautomaticas", "pedidos"},
                {"listaguiasmanuales", "pedidos"},
                {"listaentregados", "pedidos"}
            };
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            string resolvedName = null;
            // The dictionary uses the default case-sensitive comparer, so only exact lowercase
            // names are remapped.
            var resolved = this.PropertyMappings.TryGetValue(propertyName, out resolvedName);
            return (resolved) ? resolvedName : base.ResolvePropertyName(propertyName);
        }
    }
}
