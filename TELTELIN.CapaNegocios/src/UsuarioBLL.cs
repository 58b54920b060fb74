/*
 * Looks up one permission flag for a user. The Validaciones enum names the flags. ChecarValidacion
 * loads the user through one of two UsuarioSql.Get overloads, chosen by esRalveTiaHabilitado, and
 * then returns the Usuario property matching the requested member.
 */
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using System;

namespace TELTELIN.CapaNegocios
{
    public class UsuarioBLL
    {
        /// <summary>
        /// Each member maps to the Usuario property of the same name in ChecarValidacion, and the
        /// values run from 1 to 13.
        /// </summary>
        public enum Validaciones
        {
            VALIDARAPERTURACAJON = 1,
            VALIDARDEPOSITO = 2,
            VALIDARRETIRO = 3,
            VALIDARMOVCAJA = 4,
            VALIDARPRECIO = 5,
            VALIDARDEVOLUCION = 6,
            VALIDARCANCELAR = 7,
            VALIDARDESHACER = 8,
            VALIDARDESCMAXIMO = 9,
            VALIDARDESCIMPORTE = 10,
            VALIDARREIMPRIMIR = 11,
            VALIDARQUITARPROD = 12,
            VALIDARELIMVTAG = 13
        }

        /// <summary>
        /// Descripción: Chequar si el usuario tiene licencia.
        /// </summary>
        /// <returns></returns>
        public static bool? ChecarValidacion(int idUsuario, string connString, Validaciones validacion, bool esRalveTiaHabilitado, Guid IDAPLICACION = default(Guid))
        {
            // The result stays false if validacion matches no case, for example an integer outside
            // 1 to 13 cast to this enum.
            bool? result = false;
            Usuario user = new Usuario();

            // With esRalveTiaHabilitado on, the user is fetched by ID together with IDAPLICACION;
            // otherwise it is fetched by ID alone.
            if (esRalveTiaHabilitado)
            {
                user = UsuarioSql.Get(idUsuario, IDAPLICACION, connString, esRalveTiaHabilitado);
            }
            else
            {
                user = UsuarioSql.Get(idUsuario, connString);
            }

            // Each case copies the flag straight from the loaded user, so adding a member to
            // Validaciones needs a matching case here, or the result stays false.
            switch (validacion)
            {
                case Validaciones.VALIDARAPERTURACAJON:
                    result = user.VALIDARAPERTURACAJON;
                    break;
                case Validaciones.VALIDARDEPOSITO:
                    result = user.VALIDARDEPOSITO;
                    break;
                case Validaciones.VALIDARRETIRO:
                    result = user.VALIDARRETIRO;
                    break;
                case Validaciones.VALIDARMOVCAJA:
                    result = user.VALIDARMOVCAJA;
                    break;
                case Validaciones.VALIDARPRECIO:
                    result = user.VALIDARPRECIO;
                    break;
                case Validaciones.VALIDARDEVOLUCION:
                    result = user.VALIDARDEVOLUCION;
                    break;
                case Validaciones.VALIDARCANCELAR:
                    result = user.VALIDARCANCELAR;
                    break;
                case Validaciones.VALIDARDESHACER:
                    result = user.VALIDARDESHACER;
                    break;
                case Validaciones.VALIDARDESCMAXIMO:
                    result = user.VALIDARDESCMAXIMO;
                    break;
                case Validaciones.VALIDARDESCIMPORTE:
                    result = user.VALIDARDESCIMPORTE;
                    break;
                case Validaciones.VALIDARREIMPRIMIR:
                    result = user.VALIDARREIMPRIMIR;
                    break;
                case Validaciones.VALIDARQUITARPROD:
                    result = user.VALIDARQUITARPROD;
                    break;
                case Validaciones.VALIDARELIMVTAG:
                    result = user.VALIDARELIMVTAG;
                    break;
            }

            return result;
        }
    }
}
