/*
 * Plain model classes for a sport and a site, with their interfaces. IModelObject gives both an Id
 * and Name; ISport adds season dates, an override date and a season number, ISite an icon name.
 */
using System;

namespace JallaTra.Core.Models
{
    public interface IModelObject
    {
        long Id { get; set; }
        string Name { get; set; }
    }

    public interface ISport : IModelObject
    {
        string Hashtag { get; set; }
        DateTime SeasonStart { get; set; }
        DateTime SeasonEnd { get; set; }
        DateTime OverrideDate { get; set; }
        int CurrentSeason { get; set; }
    }

    public interface ISite : IModelObject
    {
        string IconName { get; set; }
    }

    public class Sport : ISport
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Hashtag { get; set; }
        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime SeasonStart { get; set; }
        public DateTime SeasonEnd { get; set; }

        /// <summary>
        /// The date the feed says the sport's schedule currently stands on (sports list "date").
        /// </summary>
        public DateTime OverrideDate { get; set; }
        public int CurrentSeason { get; set; }
    }

    public class Site : ISite
    {
        /// <summary>
        /// Leaves every property at its default: Id 0, Name and IconName null.
        /// </summary>
        public Site()
        {
        }

        public Site(string name, string iconName, string url, string affiliateUrl, string color, string state, string key, string type)
        {
            Name = name;
            IconName = iconName;
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
    }
}
