using System;
using System.Collections.Generic;
using Xunit;
using zenmetor.Gluon;

// The calls of the Gluon client library that the game makes send their requests to the game-server stand-in and get
// their typed responses; a wrapper refuses a request with a missing field before sending it.
public class GluonLibraryTests
{
    static void LoggedIn()
    {
        Online.Init();
        Assert.True(Online.Login());
    }

    [Fact]
    public void ServerTime()
    {
        Online.Init();
        bool connected = false;
        Gluon.Instance.Connect(ok => connected = ok);
        Online.Pump(() => connected);
        GetCurrentUTCTimeMessage message = new GetCurrentUTCTimeMessage();
        bool answered = false;
        message.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.True(message.succeeded);
        Assert.InRange((message.response.time.ToUniversalTime() - DateTime.UtcNow).TotalSeconds, -5, 5);
    }

    [Fact]
    public void CallsWithAMissingFieldAreRefusedByValidateRequest()
    {
        LoggedIn();
        GetCatalogMessage catalog = new GetCatalogMessage();
        bool answered = false;
        catalog.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.False(catalog.succeeded);
        Assert.Equal(ErrorType.INVALID_REQUEST_PARAMETERS, catalog.response.errorType);

        GetCalendarEventMessage calendar = new GetCalendarEventMessage(null, "event", 0);
        answered = false;
        calendar.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal(ErrorType.INVALID_REQUEST_PARAMETERS, calendar.response.errorType);

        AuthenticateFacebookPlayerMessage facebook = new AuthenticateFacebookPlayerMessage("login", null, "id", "secret", "normandy");
        answered = false;
        facebook.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal(ErrorType.INVALID_REQUEST_PARAMETERS, facebook.response.errorType);
        Assert.Contains(Online.Log, line => line.Contains("AuthenticateFacebookPlayerRequest refused"));
    }


    [Fact]
    public void CatalogAndCalendar()
    {
        LoggedIn();
        Online.Server.Catalogs["shop"] = new List<CatalogProduct>
        {
            new CatalogProduct("rifle", 200, "gold", 150, "gold", null, 2),
            new CatalogProduct("helmet", 50, "gold", 50, "gold", null, 1),
        };
        Online.Server.CalendarEvents.Add(new CalendarEvent("events", "d-day", 1000, 2000, 0, new List<string> { "war" }, CalendarEventState.ACTIVE, new byte[] { 6 }));

        GetCatalogMessage catalog = new GetCatalogMessage("shop", new List<string>(), new List<CatalogSort> { CatalogSort.PRICE_ASC }, 0, 10);
        bool answered = false;
        catalog.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.True(catalog.succeeded);
        Assert.Equal(new[] { "helmet", "rifle" }, catalog.response.products.ConvertAll(p => p.name).ToArray());

        GetCalendarEventMessage one = new GetCalendarEventMessage("events", "d-day", 0);
        answered = false;
        one.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal(CalendarEventState.ACTIVE, one.response.calendarEvent.state);
        Assert.Equal(new byte[] { 6 }, one.response.calendarEvent.data);

        GetCalendarEventsMessage many = new GetCalendarEventsMessage(new List<string> { "events" }, 0, 1500, 0, new List<string> { "war" }, new List<CalendarEventState> { CalendarEventState.ACTIVE });
        answered = false;
        many.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal("d-day", many.response.events[0].eventName);
    }
}
