// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: catalog and calendar.
using System;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace GameServer
{
    public partial class EdgeServer
    {
        static bool Tagged(List<string> have, List<string> wanted)
        {
            if (wanted == null) return true;
            foreach (string tag in wanted) if (have == null || !have.Contains(tag)) return false;
            return true;
        }

        static int Pages(int total, int size) { return size <= 0 ? 1 : Math.Max(1, (total + size - 1) / size); }

        static List<T> Page<T>(List<T> list, int first, int count)
        {
            if (first < 0) first = 0;
            if (count <= 0) count = int.MaxValue;
            List<T> page = new List<T>();
            for (int i = first; i < list.Count && page.Count < count; i++) page.Add(list[i]);
            return page;
        }

        // Catalog and calendar, as configured on the stand-in
        AbstractGluonResponseMessage Handle(Peer peer, GetCatalogRequest r)
        {
            List<CatalogProduct> products;
            if (!Catalogs.TryGetValue(r.baseCatalogName ?? "", out products)) return Fail<GetCatalogResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No catalog " + r.baseCatalogName);
            products = new List<CatalogProduct>(products);
            if (r.sorting != null && r.sorting.Count > 0)
            {
                CatalogSort sort = r.sorting[0];
                products.Sort((a, b) =>
                {
                    int c = sort == CatalogSort.NAME_ASC || sort == CatalogSort.NAME_DESC ? string.CompareOrdinal(a.name, b.name)
                        : sort == CatalogSort.PRICE_ASC || sort == CatalogSort.PRICE_DESC ? a.currentPrice.CompareTo(b.currentPrice)
                        : sort == CatalogSort.CURRENCY_ASC || sort == CatalogSort.CURRENCY_DESC ? string.CompareOrdinal(a.currentPriceCurrency, b.currentPriceCurrency)
                        : a.customOrder.CompareTo(b.customOrder);
                    return sort.ToString().EndsWith("DESC") ? -c : c;
                });
            }
            int perPage = r.productsPerPage > 0 ? r.productsPerPage : products.Count;
            return new GetCatalogResponse { baseCatalogName = r.baseCatalogName, pageIndex = r.pageIndex, totalPages = Pages(products.Count, perPage), products = Page(products, r.pageIndex * perPage, perPage) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetCalendarEventRequest r)
        {
            foreach (CalendarEvent e in CalendarEvents)
                if (e.calendarName == r.calendarName && e.eventName == r.eventName) return new GetCalendarEventResponse { calendarEvent = e };
            return Fail<GetCalendarEventResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No event " + r.eventName + " in " + r.calendarName);
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetCalendarEventsRequest r)
        {
            List<CalendarEvent> events = new List<CalendarEvent>();
            foreach (CalendarEvent e in CalendarEvents)
            {
                if (r.calendarNames != null && !r.calendarNames.Contains(e.calendarName)) continue;
                if (r.stateFilter != null && r.stateFilter.Count > 0 && !r.stateFilter.Contains(e.state)) continue;
                if (r.endTime > 0 && e.startTime > r.endTime || r.startTime > 0 && e.endTime < r.startTime) continue;
                if (r.tagsFilter != null && r.tagsFilter.Count > 0 && !Tagged(e.tags, r.tagsFilter)) continue;
                events.Add(e);
            }
            return new GetCalendarEventsResponse { events = events };
        }
    }
}
