/*
 * Shapes for an initial product load: a record count plus Response, which holds the Productos
 * list. Each product carries identifiers, a SKU, a name, descriptions and availability fields. It
 * also has a TipoAccion of type ESincronizacionTipoAccion and its own list of prices.
 */
using System;
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ProductoCargaInicialResponse
    {
        public int Registros { get; set; }
        public ProductoCargaInicialDataResponse Response { get; set; }
    }

    public class ProductoCargaInicialDataResponse
    {
        public List<ProductoSincronizacionData> Productos { get; set; }
    }

    public class ProductoSincronizacionData
    {
        /// <summary>
        /// IdProductoIntegrado is a string, while the category and unit-of-measure ids are ints.
        /// </summary>
        public string IdProductoIntegrado { get; set; }
        public int IdCategoria { get; set; }
        public int IdUnidadMedida { get; set; }
        public string SKU { get; set; }
        public string Nombre { get; set; }
        public string DescripcionCorta { get; set; }
        public string DescripcionLarga { get; set; }
        public int Presentacion { get; set; }
        public int Disponibilidad { get; set; }
        public bool Suspendido { get; set; }
        public string Estatus { get; set; }
        public ESincronizacionTipoAccion TipoAccion { get; set; }
        public List<ProductoSincronizacionPrecioData> Precios { get; set; }
    }

    public class ProductoSincronizacionPrecioData
    {
        public int IdTipoPrecio { get; set; }
        public decimal Importe { get; set; }
        /// <summary>
        /// The validity bounds are nullable, so a price may have no start date or no end date.
        /// </summary>
        public DateTime? VigenciaInicio { get; set; }
        public DateTime? VigenciaFin { get; set; }
    }
}
