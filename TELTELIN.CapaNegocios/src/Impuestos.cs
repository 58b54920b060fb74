/*
 * Computes the amounts and taxes for one document line: commission, up to three withholdings,
 * amount, subtotal, IEPS, IVA, ISR, cedular tax, lodging tax, IVA withholding, line total and
 * cost. All of the work happens in the static CalcularTotales, which fills a new ImpuestosTotales
 * and returns it. The price is rounded first, and every later figure derives from it in sequence:
 * amount, subtotal, taxes on the subtotal, unit values, withholdings, then total. Most switches
 * are short flags compared against -1, so a null flag counts as off. Rates are fractions, so an
 * IVA of 0.16 enters as 1 + varIVA.
 */
using System;
using TELTELIN.CapaDatos;

namespace TELTELIN.CapaNegocios
{
    public class Impuestos
    {
        /// <summary>
        /// Result bag for CalcularTotales; nullable members stay null unless their branch runs, so
        /// a caller can tell "not applicable" from zero.
        /// </summary>
        public class ImpuestosTotales
        {
            public decimal? varIMPORTECOMISION { get; set; }
            public decimal varIMPORTE { get; set; }
            public decimal varIMPORTEred { get; set; }
            public decimal varSUBTOTAL { get; set; }
            public decimal varSUBTOTALRED4 { get; set; }
            public decimal varPRECIOURED4 { get; set; }
            public decimal varIESPSTOTAL { get; set; }
            public decimal varIESPSUTOTAL { get; set; }
            public decimal varIVATOTAL { get; set; }
            public decimal varIVAUTOTAL { get; set; }
            public decimal varSUB { get; set; }
            public decimal? varIMPORTERETENCION1 { get; set; }
            public decimal? varIMPORTERETENCION2 { get; set; }
            public decimal? varIMPORTERETENCION3 { get; set; }
            public decimal? varRETENCIONISR { get; set; }
            public decimal? varRETIMPCEDULAR { get; set; }
            public decimal? varIMPORTEISH { get; set; }
            public decimal? varRETENCIONIVA { get; set; }
            public decimal varIMPORTETOTAL { get; set; }
            public decimal varCOSTOCALC { get; set; }
            public decimal varCOSTO { get; set; }
            public decimal varCOSTOUNITARIO { get; set; }
            public Error Error { get; set; }
        }

        /// <summary>
        /// These instance properties are not read or written by CalcularTotales, which is static
        /// and writes only to the object it returns.
        /// </summary>
        public decimal IVAUnitario { get; set; }
        public decimal IVATotal { get; set; }

        public decimal SubTotal { get; set; }

        public decimal SubTotalUnitario { get; set; }

        public decimal Importe { get; set; }

        public decimal? IEPSTotal { get; set; }

        public decimal? IEPSUnitario { get; set; }
        
        /// <summary>
        /// varNODECIMALES drives internal rounding and prmDECIMALESMOSTRAR drives displayed totals.
        /// Where both round the same value, the taxes use the finer value before the display
        /// rounding. A prmCANTIDAD of zero throws DivideByZeroException when glbPRECIOSNETOS is -1.
        /// </summary>
        public static ImpuestosTotales CalcularTotales(short tipoDoc, decimal varCOSTO, short varNODECIMALES, decimal prmPRECIOU,
            decimal prmCANTIDAD, decimal varIESPS, decimal varIVA, decimal glbPORCRETIVA, short? varCLIENTEIMPUERTOCEDULAR,
            decimal? glbPORCIMPCEDULAR, decimal? varPORCCOMISION, short prmDECIMALESMOSTRAR, short glbPRECIOSNETOS, short? glbFACTURAISH,
            short? glbRETIVAX, short? varCLIENTERETIVAPORC, short? glbFACTRETENCIONES, short? glbFACTIEPSMODO, short? glbFACT5RETENCIONES,
            short? glbFACT2RETY4CONCEPTOS, decimal? prmRETENCION1PORC, decimal? varIMPORTERETENCION3, short? glbFACT2RETLOCYRETIVA,
            decimal? prmRETENCION2PORC, decimal? prmRETENCION3PORC, short? glbFACTTRASLADOIVA, short? varCLIENTERETENCIONIVA,
            short? glbFACTRETENCIONIVA, short? glbFACTCARTAPORTE, short? glbFACT3RETYTRASLADOIVA, short? varCLIENTERETENCIONISR) 
        {
            var impuestos = new ImpuestosTotales();
            // Seeded from the caller so the value passes through unchanged when no withholding
            // branch recalculates it.
            impuestos.varIMPORTERETENCION3 = varIMPORTERETENCION3;
            try
            {
                // Math.Round without a mode rounds halves to even, so 2.345 at 2 decimals gives
                // 2.34; every later figure uses this rounded price.
                prmPRECIOU = Math.Round(prmPRECIOU, varNODECIMALES);

                // Cuando es nota de venta, la comisión solo se calcula
                // si el precio unitario es mayor a 1000 y se toma 1000 como base.
                if (tipoDoc == 4)
                {
                    // The base is fixed at 1000 whatever the price, so price 1500, rate 0.02 and
                    // quantity 3 give 1000 × 0.02 × 3 = 60; at 1000 or below, and with a null
                    // rate, the commission stays null.
                    if (prmPRECIOU > 1000)
                    {
                        decimal precioIVA = 1000;
                        impuestos.varIMPORTECOMISION = precioIVA * varPORCCOMISION;
                        impuestos.varIMPORTECOMISION = impuestos.varIMPORTECOMISION * prmCANTIDAD;
                    }
                }
                else
                {
                    if (varPORCCOMISION != null)
                    {
                        // Commission is price × rate × quantity, left unrounded, e.g. 200 × 0.05 ×
                        // 2 = 20.
                        decimal precioIVA = prmPRECIOU,
                            impuestoComision = precioIVA * (varPORCCOMISION ?? 0);
                        impuestos.varIMPORTECOMISION = impuestoComision;
                        impuestos.varIMPORTECOMISION = (impuestos.varIMPORTECOMISION ?? 0) * prmCANTIDAD;
                    }
                }


                // Each withholding is price × rate × quantity, rounded through a double and its
                // current-culture string, where Math.Round also rounds halves to even; price 100,
                // rate 0.10 and quantity 3 give 30. A null or zero rate leaves that withholding as
                // it was.
                if (glbFACTRETENCIONES == -1 || glbFACT5RETENCIONES == -1 || glbFACT2RETY4CONCEPTOS == -1)
                {
                    if (prmRETENCION1PORC != null && prmRETENCION1PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION1 = prmPRECIOU * prmRETENCION1PORC;
                        impuestos.varIMPORTERETENCION1 = (impuestos.varIMPORTERETENCION1 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION1 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION1 ?? 0).ToString()), varNODECIMALES).ToString());
                    }

                    if (prmRETENCION2PORC != null && prmRETENCION2PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION2 = prmPRECIOU * prmRETENCION2PORC;
                        impuestos.varIMPORTERETENCION2 = (impuestos.varIMPORTERETENCION2 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION2 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION2 ?? 0).ToString()), varNODECIMALES).ToString());
                    }

                    if (prmRETENCION3PORC != null && prmRETENCION3PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION3 = prmPRECIOU * prmRETENCION3PORC;
                        impuestos.varIMPORTERETENCION3 = (impuestos.varIMPORTERETENCION3 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION3 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION3 ?? 0).ToString()), varNODECIMALES).ToString());
                    }
                }

                // Recomputes only withholdings 2 and 3 with the same formula, so overlapping with
                // the block above yields identical values; withholding 1 is untouched here.
                if (glbFACT2RETLOCYRETIVA == -1)
                {
                    if (prmRETENCION2PORC != null && prmRETENCION2PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION2 = prmPRECIOU * prmRETENCION2PORC;
                        impuestos.varIMPORTERETENCION2 = (impuestos.varIMPORTERETENCION2 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION2 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION2 ?? 0).ToString()), varNODECIMALES).ToString());
                    }

                    if (prmRETENCION3PORC != null && prmRETENCION3PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION3 = prmPRECIOU * prmRETENCION3PORC;
                        impuestos.varIMPORTERETENCION3 = (impuestos.varIMPORTERETENCION3 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION3 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION3 ?? 0).ToString()), varNODECIMALES).ToString());

                    }
                }

                // Same three formulas again; when several flag groups are on, the last assignment
                // wins but produces the same numbers.
                if (glbFACT3RETYTRASLADOIVA == -1)
                {
                    if (prmRETENCION1PORC != null && prmRETENCION1PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION1 = prmPRECIOU * prmRETENCION1PORC;
                        impuestos.varIMPORTERETENCION1 = (impuestos.varIMPORTERETENCION1 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION1 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION1 ?? 0).ToString()), varNODECIMALES).ToString());
                    }

                    if (prmRETENCION2PORC != null && prmRETENCION2PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION2 = prmPRECIOU * prmRETENCION2PORC;
                        impuestos.varIMPORTERETENCION2 = (impuestos.varIMPORTERETENCION2 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION2 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION2 ?? 0).ToString()), varNODECIMALES).ToString());
                    }

                    if (prmRETENCION3PORC != null && prmRETENCION3PORC != 0)
                    {
                        impuestos.varIMPORTERETENCION3 = prmPRECIOU * prmRETENCION3PORC;
                        impuestos.varIMPORTERETENCION3 = (impuestos.varIMPORTERETENCION3 ?? 0) * prmCANTIDAD;
                        impuestos.varIMPORTERETENCION3 = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTERETENCION3 ?? 0).ToString()), varNODECIMALES).ToString());
                    }
                }

                impuestos.varIMPORTE = prmCANTIDAD * prmPRECIOU;
                // Rounded away from zero to display decimals, e.g. 3 × 33.335 = 100.005 becomes
                // 100.01.
                impuestos.varIMPORTEred = Math.Round(impuestos.varIMPORTE, prmDECIMALESMOSTRAR, MidpointRounding.AwayFromZero);

                // Para evitar descuadre de precios con impuestos.
                if (glbPRECIOSNETOS == -1)
                {
                    // With net prices the taxes are backed out of the rounded amount; the first
                    // matching flag wins. With lodging tax, 119 / (1 + 0.16 + 0.03) = 100, and
                    // with carta porte, 112 / (1 + 0.16 − 0.04) = 100.
                    if (glbFACTURAISH == -1)
                        impuestos.varSUBTOTAL = impuestos.varIMPORTEred / (1 + varIVA + 0.03m);
                    else if (glbFACTCARTAPORTE == -1)
                        impuestos.varSUBTOTAL = impuestos.varIMPORTEred / (1 + varIVA - 0.04m);
                    // Para que ajuste el subtotal
                    else if (glbFACTIEPSMODO == 0)
                        // Calculo el subtotal completo
                        impuestos.varSUBTOTAL = impuestos.varIMPORTEred / (1 + varIVA + varIESPS);
                    else
                    {
                        // Calculo el Subtotal sin IESPS
                        impuestos.varSUBTOTAL = impuestos.varIMPORTEred / (1 + varIVA);
                        // Dividing twice mirrors IVA charged on subtotal plus IEPS below: 127.6 /
                        // 1.16 = 110, then 110 / 1.10 = 100, so 100 + 10 IEPS + 17.6 IVA rebuilds
                        // 127.6. A null glbFACTIEPSMODO also lands here.
                        impuestos.varSUBTOTAL = impuestos.varSUBTOTAL / (1 + varIESPS);
                    }

                    // Without net prices the subtotal is the rounded amount itself, with no
                    // division.
                    impuestos.varSUBTOTAL = Math.Round(impuestos.varSUBTOTAL, varNODECIMALES, MidpointRounding.AwayFromZero);
                }
                else
                    impuestos.varSUBTOTAL = impuestos.varIMPORTEred;

                // IEPS is taken on the subtotal before its display rounding, then rounded away
                // from zero.
                impuestos.varIESPSTOTAL = impuestos.varSUBTOTAL * varIESPS;
                impuestos.varIESPSTOTAL = Math.Round(impuestos.varIESPSTOTAL, prmDECIMALESMOSTRAR, MidpointRounding.AwayFromZero);

                // En caso que el cliente maneje en las facturas el IEPS, dependiendo de la configuración se calcula
                if (glbFACTIEPSMODO == 0)
                {
                    // Mode 0 charges IVA on the subtotal alone; any other value, including null,
                    // charges it on subtotal plus IEPS.
                    impuestos.varIVATOTAL = impuestos.varSUBTOTAL * varIVA;
                    impuestos.varIVATOTAL = Math.Round(impuestos.varIVATOTAL, prmDECIMALESMOSTRAR, MidpointRounding.AwayFromZero);
                }
                else
                {
                    impuestos.varIVATOTAL = (impuestos.varSUBTOTAL + impuestos.varIESPSTOTAL) * varIVA;
                    impuestos.varIVATOTAL = Math.Round(impuestos.varIVATOTAL, prmDECIMALESMOSTRAR, MidpointRounding.AwayFromZero);
                }

                // The subtotal is re-rounded to display decimals only after the taxes were
                // computed from the finer value.
                impuestos.varSUBTOTAL = Math.Round(impuestos.varSUBTOTAL, prmDECIMALESMOSTRAR, MidpointRounding.AwayFromZero);
                if (glbPRECIOSNETOS == -1)
                {
                    // Unit subtotal is the line subtotal spread over the quantity, e.g. 100 / 3 =
                    // 33.33 at 2 decimals; otherwise the rounded price is used as is.
                    impuestos.varSUB = (impuestos.varSUBTOTAL / prmCANTIDAD);
                    impuestos.varSUB = Math.Round(impuestos.varSUB, prmDECIMALESMOSTRAR, MidpointRounding.AwayFromZero);
                }
                else
                    impuestos.varSUB = prmPRECIOU;

                // Retención de ISR del 10%
                if (varCLIENTERETENCIONISR == -1)
                {
                    // Ten percent of the display-rounded subtotal, left unrounded, e.g. 1000 gives
                    // 100.
                    impuestos.varRETENCIONISR = impuestos.varSUBTOTAL * 0.1m;
                }

                // Impuesto cedular
                if (glbPORCIMPCEDULAR != null && varCLIENTEIMPUERTOCEDULAR == -1)
                {
                    // Needs both a configured rate and the client flag; a null rate skips it even
                    // when the client flag is on.
                    impuestos.varRETIMPCEDULAR = impuestos.varSUBTOTAL * glbPORCIMPCEDULAR;
                }

                // Impuesto sobre hospedaje del 3%
                if (glbFACTURAISH == -1)
                {
                    // Three percent of the subtotal, rounded through double like the withholdings.
                    impuestos.varIMPORTEISH = impuestos.varSUBTOTAL * 0.03m;
                    impuestos.varIMPORTEISH = decimal.Parse(Math.Round(double.Parse((impuestos.varIMPORTEISH ?? 0).ToString()), varNODECIMALES).ToString());
                }

                // Unit IEPS and IVA follow the same mode rule as the totals, but are based on the
                // unit subtotal.
                impuestos.varIESPSUTOTAL = impuestos.varSUB * varIESPS;
                // Para que al calcularlo enviado en la factura salga igual o aproximado
                if (glbFACTIEPSMODO == 0)
                {
                    impuestos.varIVAUTOTAL = impuestos.varSUB * varIVA;
                }
                else
                {
                    impuestos.varIVAUTOTAL = (impuestos.varSUB + impuestos.varIESPSUTOTAL) * varIVA;
                }

                // Both fields get the same value, rounded halves-to-even to varNODECIMALES rather
                // than to display decimals.
                impuestos.varPRECIOURED4 = Math.Round(impuestos.varSUB, varNODECIMALES);
                impuestos.varSUBTOTALRED4 = Math.Round(impuestos.varSUB, varNODECIMALES);

                impuestos.varSUB = Math.Round(impuestos.varSUB, varNODECIMALES); 
                
                // Unit taxes use varNODECIMALES with default half-to-even rounding, unlike the
                // totals, which use display decimals away from zero.
                impuestos.varIVAUTOTAL = Math.Round(impuestos.varIVAUTOTAL, varNODECIMALES);
                impuestos.varIESPSUTOTAL = Math.Round(impuestos.varIESPSUTOTAL, varNODECIMALES);

                // SOLO SI EL cliente maneja la retencion si es factura
                if (tipoDoc == (int)TipoDocEnum.Factura || tipoDoc == (int)TipoDocEnum.Facturar_Documento)
                {
                    // Only invoice types reach this chain; the first enabled flag decides. With
                    // IVA transfer, the whole IVA total is withheld when the client flag is on.
                    if (glbFACTTRASLADOIVA == -1)
                    {
                        if (varCLIENTERETENCIONIVA == -1)
                        {
                            impuestos.varRETENCIONIVA = impuestos.varIVATOTAL;
                        }
                    }
                    else if (glbFACTRETENCIONIVA == -1)
                    {
                        if (varCLIENTERETENCIONIVA == -1)
                        {
                            // A glbRETIVAX of 1 withholds 0.106667 of the subtotal, so 1000 gives
                            // 106.667, unrounded; 2 uses the configured rate rounded to 6
                            // decimals; any other value leaves the withholding null.
                            if (glbRETIVAX == 1)
                            {
                                // 2/3 del IVA al 16%
                                impuestos.varRETENCIONIVA = impuestos.varSUBTOTAL * 0.106667m;
                            }
                            else if (glbRETIVAX == 2)
                            {
                                // Porcentaje de retención configurado
                                impuestos.varRETENCIONIVA = impuestos.varSUBTOTAL * Math.Round(glbPORCRETIVA, 6);
                            }
                        }
                    }
                    else if (glbFACTCARTAPORTE == -1)
                    {
                        if (varCLIENTERETENCIONIVA == -1)
                        {
                            // Carta porte withholds 4% of the subtotal, e.g. 1000 gives 40.
                            impuestos.varRETENCIONIVA = impuestos.varSUBTOTAL * 0.04m;
                        }
                    }
                    else if (glbFACT3RETYTRASLADOIVA == -1)
                    {
                        if (varCLIENTERETENCIONIVA == -1)
                        {
                            // These two configurations withhold the full IVA total, as the
                            // transfer branch does.
                            impuestos.varRETENCIONIVA = impuestos.varIVATOTAL;
                        }
                    }
                    else if (glbFACT2RETLOCYRETIVA == -1)
                    {
                        if (varCLIENTERETENCIONIVA == -1)
                        {
                            impuestos.varRETENCIONIVA = impuestos.varIVATOTAL;
                        }
                    }
                }
                else
                {
                    // LA RETENCION DEL 2/3% DE IVA
                    if (varCLIENTERETENCIONIVA == -1)
                    {
                        // For other documents, only a client percentage of exactly 0 selects the
                        // two-thirds rate; null or any other value uses the configured rate.
                        if (varCLIENTERETIVAPORC == 0)
                        {
                            // 2/3 del IVA al 16%
                            impuestos.varRETENCIONIVA = impuestos.varSUBTOTAL * 0.106667m;
                        }
                        else
                        {
                            // Porcentaje de retención configurado
                            impuestos.varRETENCIONIVA = impuestos.varSUBTOTAL * Math.Round(glbPORCRETIVA, 6);
                        }
                    }
                }

                // With net prices the taxes are already inside the rounded amount; otherwise
                // subtotal, IVA and IEPS are added. Withholdings, ISH and ISR are never subtracted
                // from this total.
                if (glbPRECIOSNETOS == -1)
                    impuestos.varIMPORTETOTAL = impuestos.varIMPORTEred;
                else
                    impuestos.varIMPORTETOTAL = impuestos.varSUBTOTAL + impuestos.varIVATOTAL + impuestos.varIESPSTOTAL;

                // The unit cost is kept, the line cost is cost × quantity, and the calculated cost
                // adds IVA, e.g. 50 × 2 = 100, then 100 × 1.16 = 116.
                impuestos.varCOSTOUNITARIO = varCOSTO;
                varCOSTO = varCOSTO * prmCANTIDAD;
                impuestos.varCOSTO = varCOSTO;
                impuestos.varCOSTOCALC = impuestos.varCOSTO * (1 + varIVA);

            }
            catch (Exception error)
            {
                throw error;
            }

            return impuestos;
        }
    }
}
