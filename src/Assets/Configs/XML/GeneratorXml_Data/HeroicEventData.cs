/*
 * Describes a time-limited event: an id, start and stop times, a region, a name and description,
 * mission ids, a mission type, daily reset hours, and rule texts with headers and images.
 * GetTicksToReset works out the next reset moment from the reset hours, capped at Stop. The binary
 * form writes each field in declared order, with arrays going through Write<T> and ReadArray<T>,
 * so both methods must keep the same sequence.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class HeroicEventData : ISerializable {
    [XmlAttribute("HeroicEventID")]
    public string HeroicEventID;
    [XmlAttribute("Start")]
    public DateTime Start;
    [XmlAttribute("Stop")]
    public DateTime Stop;
    [XmlAttribute("Region")]
    public string Region;
    [XmlAttribute("Name")]
    public string Name;
    [XmlAttribute("Description")]
    public string Description;
    [XmlArray("MissionsList")]
    public string[] MissionsList;
    [XmlAttribute("HeroicMissionTypeID")]
    public HeroicMissionType HeroicMissionTypeID;
    [XmlArray("ResetHours")]
    public int[] ResetHours;
    [XmlArray("Rules")]
    public string[] Rules;
    [XmlArray("RulesHeaders")]
    public string[] RulesHeaders;
    [XmlArray("RulesImages")]
    public string[] RulesImages;
    public HeroicEventData(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        HeroicEventID = reader.ReadString();
        Start = reader.ReadDateTime();
        Stop = reader.ReadDateTime();
        Region = reader.ReadString();
        Name = reader.ReadString();
        Description = reader.ReadString();
        MissionsList = reader.ReadArray<string>();
        HeroicMissionTypeID = (HeroicMissionType) (reader.ReadObject());
        ResetHours = reader.ReadArray<int>();
        Rules = reader.ReadArray<string>();
        RulesHeaders = reader.ReadArray<string>();
        RulesImages = reader.ReadArray<string>();
    }	

    public HeroicEventData() {}

    /// <summary>
    /// Returns an absolute tick count, not a duration: the next reset after nowTime, or -1 if
    /// nowTime falls exactly on a reset boundary. Example: with ResetHours {6,18} and now at 10:00,
    /// the stamps are [0:00, 6:00, 18:00, 6:00 next day]. 10:00 lies between 6:00 and 18:00, so the
    /// result is today's 18:00, lowered to Stop.Ticks if the event ends sooner.
    /// </summary>
    public long GetTicksToReset(DateTime nowTime)
    {
        long nextReset = -1;
        // Midnight of nowTime's date, with the time of day dropped; each reset stamp is built as
        // an offset from it.
        long nowTimestamp = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day).Ticks;

        //make sure ResetHours isn't empty
        if(ResetHours.Length == 0) {
            // This replaces the field itself with {0}, so later calls and serialization see a
            // single midnight reset. ResetHours must be non-null because its Length is read.
            ResetHours = new int[1];
        }

        List<long> TimeStamps = new List<long>();

        //add temporary value for 0:00 AM time.
        TimeStamps.Add(nowTimestamp);

        //add hours stamps to list
        for (int i = 0; i < ResetHours.Length; i++)
        {
            // The interval scan below assumes the hours are in ascending order; with unsorted
            // hours, some gaps never match.
            TimeStamps.Add(nowTimestamp + new TimeSpan(0, ResetHours[i], 0, 0).Ticks);
        }

        //add temporary value for the next day at the first reset hour
        TimeStamps.Add(nowTimestamp + new TimeSpan(1, ResetHours[0], 0, 0).Ticks);

        //get the nearest value to set the next reset
        long nowTicks = nowTime.Ticks;
        // The comparisons are strict, so a now equal to any stamp (for example exactly 6:00)
        // matches no interval and leaves -1. When several intervals match, the last one wins.
        for (int i = 1; i < TimeStamps.Count; i++)
        {
            if (nowTicks > TimeStamps[i - 1] && nowTicks < TimeStamps[i])
            {
                nextReset = TimeStamps[i];
            }
        }
            
        //event has to be over before next reset
        if (nextReset > Stop.Ticks)
            nextReset = Stop.Ticks;

        // A result of -1 passes the Stop cap unchanged, because it is below the tick count of any
        // DateTime.
        return nextReset;
    }

    /// <summary>
    /// The copy is shallow, so the array fields are shared: editing an element through one object
    /// shows in the other. If GetTicksToReset replaces ResetHours on one object, it assigns a new
    /// array, which the other object does not see.
    /// </summary>
    public HeroicEventData Clone() {
        return (HeroicEventData) MemberwiseClone();
    }
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.Write(HeroicEventID);
        writer.Write(Start);
        writer.Write(Stop);
        writer.Write(Region);
        writer.Write(Name);
        writer.Write(Description);
        writer.Write<string>(MissionsList);
        writer.WriteObject(HeroicMissionTypeID);
        writer.Write<int>(ResetHours);
        writer.Write<string>(Rules);
        writer.Write<string>(RulesHeaders);
        writer.Write<string>(RulesImages);



        writer.AddToInfo(info);
    }
}
