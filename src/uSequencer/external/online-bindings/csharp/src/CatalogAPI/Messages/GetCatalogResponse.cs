namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetCatalogResponse : AbstractGluonResponseMessage {

        public GetCatalogResponse() { }

        public string baseCatalogName { get; set; }
        public int pageIndex { get; set; }
        public int totalPages { get; set; }
        public List<CatalogProduct> products { get; set; }
    }
}
