/*
 * Flat row of text values with one property per source column, each column named in the trailing
 * comment. Every property is a nullable string, so dates, times, phone numbers and status fields
 * are kept exactly as set and are never parsed or validated here.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    /// <summary>
    /// Unset properties read as null, so any code that reads a row has to handle a missing value in
    /// every field.
    /// </summary>
    public class CITAS
    {
        /// <summary>
        /// surveyDate, scheduledDate, scheduledTime and visitTime stay strings, so any date or time
        /// conversion happens wherever the row is produced or read.
        /// </summary>
        public string? surveyDate { get; set; } // FechaCaptura
        public string? appointmentNumber { get; set; } // NumeroCita
        public string? scheduledDate { get; set; } // FechaCita
        public string? scheduledTime { get; set; } // HoraCita
        public string? taxRecord { get; set; } // RFC
        public string? personType { get; set; } // TipoPersona
        public string? socialReason { get; set; } // RazonSocial
        public string? clientFirstName { get; set; } // Nombres
        public string? clientMiddleName { get; set; } // ApellidoPaterno
        public string? clientFirstLastName { get; set; } // ApellidoMaterno
        public string? clientSecondLastName { get; set; } // RepresentanteLegal
        public string? address { get; set; } // Direccion
        public string? phone { get; set; } // TelefonoCasa
        public string? cellPhone { get; set; } // TelefonoMovil
        public string? email { get; set; } // MailPersonal
        public string? allowsContact { get; set; } // PermiteContacto
        public string? reasonContact { get; set; } // RazonPermiteContacto
        public string? assistance { get; set; } // Asitio
        public string? statusAppointment { get; set; } // EstatusCita
        public string? garage { get; set; } // Bahia
        public string? advisorNumber { get; set; } // NumeroAsesor
        public string? advisorName { get; set; } // NombreAsesor
        public string? reasonAdmission { get; set; } // MotivoIngreso
        public string? brand { get; set; } // Marca
        public string? vin { get; set; } // VIN
        public string? plates { get; set; } // Placa
        public string? visitTime { get; set; } // Tiempo Visita
        public string? branch { get; set; } // Sucursal
    }
}
