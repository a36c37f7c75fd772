/*
 * Flat row of text values with one property per source column, each column named in the trailing
 * comment. Every property is a nullable string, including the date, time, postal code and phone
 * fields, so none of them is parsed, padded or validated here, and leading zeros in values such as
 * zip are kept as written.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class DATPER
    {
        /// <summary>
        /// dateInvoice, receptionDate, checkinTime and checkoutTime keep the format they arrive in.
        /// Comparing or sorting them as strings gives the right order only when that format has a
        /// fixed width.
        /// </summary>
        public string? dateInvoice { get; set; } // Fecha
        public string? invoice { get; set; } // Factura
        public string? numberOt { get; set; } // OT
        public string? vin { get; set; } // VIN
        public string? clientNumber { get; set; } // ClientNumber
        public string? clientName { get; set; } // Nombre1
        public string? lastName { get; set; } // Apellido1
        public string? motherLastName { get; set; } // MaternoRepresentanteLegal
        public string? contactName { get; set; } // Contacto
        public string? taxRecord { get; set; } // RFC
        /// <summary>
        /// The address is split across street, outdoorNumber, interiorNumber, cologne, city,
        /// municipality, state, country and zip, and each part can be null on its own.
        /// </summary>
        public string? street { get; set; } // Calle
        public string? outdoorNumber { get; set; } // NumeroExt
        public string? interiorNumber { get; set; } // NumeroInt
        public string? cologne { get; set; } // Colonia
        public string? city { get; set; } // Ciudad
        public string? municipality { get; set; } // Municipio
        public string? state { get; set; } // Estado
        public string? country { get; set; } // Pais
        public string? zip { get; set; } // ZIP
        public string? landline { get; set; } // TelCasa
        public string? cellPhone { get; set; } // TelMovil
        public string? officePhone { get; set; } // TelOficina
        public string? email { get; set; } // Email
        public string? allowsContact { get; set; } // PermiteContacto
        public string? reasonContact { get; set; } // RazonPermiteContacto
        public string? serviceType { get; set; } // ServicioTipo
        public string? receptionDate { get; set; } // FechaIngreso
        public string? checkinTime { get; set; } // HoraEntrada
        public string? checkoutTime { get; set; } // HoraSalida
        public string? sidAdvisor { get; set; } // SidAsesor
    }
}
