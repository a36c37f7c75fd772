/*
 * Flat row for one record with one property per source column, each named in the trailing comment,
 * and the base type of COTNUE. Most fields are nullable strings. totalSale is a decimal, and year
 * and daysQuote are ints, so those three read as 0 rather than null when unset.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class COTUSA
    {
        public string? quoteDate { get; set; } // FechaCotizacion
        public string? quoteNumber { get; set; } // ClaveCotizacion
        public string? quoteType { get; set; } // Tipo
        public string? channelOriginQuote { get; set; } // CanalOrigenCotiza
        /// <summary>
        /// decimal keeps the sale total exact in base ten and avoids binary floating-point rounding
        /// on amounts.
        /// </summary>
        public decimal totalSale { get; set; } // VentaTotal
        public int year { get; set; } // Año
        public string? brand { get; set; } // Marca
        public string? model { get; set; } // Modelo
        public string? version { get; set; } // Versión
        /// <summary>
        /// The @ prefix lets the C# keyword class serve as a property name; serializers and
        /// reflection see the name as class.
        /// </summary>
        public string? @class { get; set; } // Clase
        public string? paintColor { get; set; } // ColorPintura
        public string? commercialAdvisorNumber { get; set; } // NumeroCotizador
        public string? commercialAdvisorName { get; set; } // NombreCotizador
        public string? taxRecord { get; set; } // RFC
        public string? clientNumber { get; set; } // NumeroCliente
        public string? personType { get; set; } // TipoPersona
        public string? socialReason { get; set; } // RazonSocial
        public string? clientFirstName { get; set; } // Nombres
        public string? clientMiddleName { get; set; } // ApellidoPaterno
        public string? clientFirstLastName { get; set; } // ApellidoMaterno
        public string? clientSecondLastName { get; set; } // RepresentanteLegal
        public string? address { get; set; } // Direccion
        public string? phone { get; set; } // TelefonoCasa
        public string? cellPhone { get; set; } // TelefonoMovil
        public string? email { get; set; } // Email
        public string? allowsContact { get; set; } // PermiteContacto
        public string? reasonContact { get; set; } // RazonPermiteContacto
        /// <summary>
        /// A missing value and a real zero both read as 0 here, so the two cases cannot be told
        /// apart.
        /// </summary>
        public int daysQuote { get; set; } // Dias Cotizacion
    }
}
