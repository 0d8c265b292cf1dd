namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetCatalogRequest : AbstractGluonMessage {

        public GetCatalogRequest(string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage) {
            this.baseCatalogName = baseCatalogName;
            this.variantCatalogNames = variantCatalogNames;
            this.sorting = sorting;
            this.pageIndex = pageIndex;
            this.productsPerPage = productsPerPage;
            this.passthrough = null;
        }

        public GetCatalogRequest() { }

        public string baseCatalogName { get; set; }
        public List<string> variantCatalogNames { get; set; }
        public List<CatalogSort> sorting { get; set; }
        public int pageIndex { get; set; }
        public int productsPerPage { get; set; }
    }
}
