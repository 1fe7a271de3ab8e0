/*
 * Builds the app's single shared data manager from configuration: it reads the S3 scheme and host
 * plus stock site and sport lists from the settings dictionary, wires nine HTTP clients into the
 * core base class, and adds preferred site and sport properties that are cached in memory and
 * persisted by id through the settings manager. StockDataLoader turns configuration arrays of
 * dictionaries into model lists during static initialization.
 */
using System;
using System.Linq;

using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace ZenteTec
{
    public class DataManager : JallaTra.Core.Data.DataManager
    {
		/// <summary>
		/// Static fields initialize in textual order, so these three must stay above Manager, which
		/// reads them; moved below it, they would still be unset when Manager is built.
		/// </summary>
		private static readonly string S3BaseUri = string.Format("{0}://{1}",
			ConfigurationManager.Manager.StringForKey("S3.Protocol"),
			ConfigurationManager.Manager.StringForKey("S3.Host")
		);
		private static readonly System.Collections.Generic.IList<JallaTra.Core.Models.ISite> _StockSites = StockDataLoader.SitesFromConfiguration(ConfigurationKeys.Stock.Sites);
		private static readonly System.Collections.Generic.IList<JallaTra.Core.Models.ISport> _SAOStockSports = StockDataLoader.SportsFromConfiguration(ConfigurationKeys.Stock.Sports);

		/// <summary>
		/// Created when the class is first touched, which also forces the configuration reads
		/// above; the constructor is private, so no other code outside this class can create
		/// another.
		/// </summary>
		public static readonly DataManager Manager = new DataManager(
			jallaTraApiClient:		new HttpClient(),
			s3Client:		new HttpClient(S3BaseUri),
            projClient:     new HttpClient("https://s3.amazonaws.com/json.sportsdata.example/"),
            projTestClient: new HttpClient("https://projections-test.example"),
            cvrClient:      new HttpClient("https://s3.amazonaws.com/ecr-backup/"),
            slateClient:    new HttpClient("https://api.sportsdata.example/"),
            claytonClient:  new HttpClient("http://stats.sportsdata.example/"),
            rgClient:       new HttpClient("https://www.sportsdata.example/"),
            parlayClient:    new HttpClient("https://parlay-api.example/"),

			settingsManager:	new SettingsManager(),
			sitesList:			DataManager._StockSites,
			sportsList:			DataManager._SAOStockSports,
            isObreRa: true
		);

		private DataManager(
			JallaTra.Core.Networking.Interfaces.IHttpClient jallaTraApiClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient s3Client,
			JallaTra.Core.Networking.Interfaces.IHttpClient projClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient projTestClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient cvrClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient slateClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient claytonClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient rgClient,
			JallaTra.Core.Networking.Interfaces.IHttpClient parlayClient,
			JallaTra.Core.Data.ISettingsManager settingsManager,
			System.Collections.Generic.IList<JallaTra.Core.Models.ISite> sitesList,
			System.Collections.Generic.IList<JallaTra.Core.Models.ISport> sportsList,
			bool isObreRa)
			: base(jallaTraApiClient, s3Client, projClient, projTestClient, cvrClient, slateClient, claytonClient, rgClient, parlayClient, settingsManager, sitesList, sportsList, isObreRa)
		{
		}

		public override JallaTra.Core.Models.ISite PreferredSite
		{
			get
			{
				// Resolved lazily once: the stored id is looked up with GetSite, and if it matches
				// nothing the first of Sites is used; a null Sites leaves it null, and an empty
				// one makes First throw.
				if (_PreferredSite == null)
				{
					long preferredSiteId = SettingsManager.Read<long>(__PreferredSiteIdSettingsKey);
					_PreferredSite = GetSite(preferredSiteId) ?? Sites?.First();
				}

				return _PreferredSite;
			}

			set
			{
				// Reference comparison skips the settings write when the same object is assigned
				// again; otherwise the new site's Id is stored so a later lazy read can restore
				// it.
				if (value == _PreferredSite)
					return;

				_PreferredSite = value;

				SettingsManager.Write(__PreferredSiteIdSettingsKey, _PreferredSite.Id);
			}
		}
		
		public override JallaTra.Core.Models.ISport PreferredSport
		{
			get
			{
				// Same fallback as PreferredSite: the stored sport id through GetSport, else the
				// first of Sports.
				if (_PreferredSport == null)
				{
					long preferredSportId = SettingsManager.Read<long>(__PreferredSportIdSettingsKey);
					_PreferredSport = GetSport(preferredSportId) ?? Sports?.First();
				}
				
				return _PreferredSport;
			}
			
			set
			{
				if (value == _PreferredSport)
					return;

				_PreferredSport = value;
				
				SettingsManager.Write(__PreferredSportIdSettingsKey, _PreferredSport.Id);
			}
		}

		private const string __PreferredSiteIdSettingsKey		= "DataManager.PreferredSiteId";
		private const string __PreferredSportIdSettingsKey		= "DataManager.PreferredSportId";
	}

    internal static class StockDataLoader
	{
		public static System.Collections.Generic.IList<JallaTra.Core.Models.ISport> SportsFromConfiguration(string key)
		{
			return ObjectsFromConfiguration(key, SportFromDictionary);
		}
		
		public static System.Collections.Generic.IList<JallaTra.Core.Models.ISite> SitesFromConfiguration(string key)
		{
			return ObjectsFromConfiguration(key, SiteFromDictionary);
		}
		
		/// <summary>
		/// Each dictionary must hold Id as a number and Name, Hashtag, SeasonStart and SeasonEnd as
		/// strings; the dates go through DateTime.Parse with the current culture, so their text
		/// must parse under it.
		/// </summary>
		private static JallaTra.Core.Models.ISport SportFromDictionary(Foundation.NSDictionary dictionary)
		{
			var sport = new JallaTra.Core.Models.Sport();
			
			sport.Id				= dictionary.GetSafeNumberForKey("Id").LongValue;
			sport.Name				= dictionary.ObjectForKey<Foundation.NSString>("Name").ToString();
			sport.Hashtag			= dictionary.ObjectForKey<Foundation.NSString>("Hashtag").ToString();
			sport.SeasonStart		= DateTime.Parse(dictionary.ObjectForKey<Foundation.NSString>("SeasonStart"));
			sport.SeasonEnd			= DateTime.Parse(dictionary.ObjectForKey<Foundation.NSString>("SeasonEnd"));
			
			return sport;
		}
		
		private static JallaTra.Core.Models.ISite SiteFromDictionary(Foundation.NSDictionary dictionary)
		{
			// The site is created with all eight constructor arguments null, and only Id, Name and
			// IconName are then filled from the dictionary.
			var site = new JallaTra.Core.Models.Site(null, null, null, null, null, null, null, null);
			
			site.Id					= dictionary.GetSafeNumberForKey("Id").LongValue;
			site.Name				= dictionary.ObjectForKey<Foundation.NSString>("Name").ToString();
			site.IconName			= dictionary.ObjectForKey<Foundation.NSString>("IconName").ToString();

            return site;
		}
		
		private static System.Collections.Generic.IList<T> ObjectsFromConfiguration<T>(string key, Func<Foundation.NSDictionary, T> selector)
		{
			// Converts the configured NSArray to dictionaries, maps each through the selector and
			// materializes with ToList, so all parsing happens once, at call time.
			return Foundation.NSArray.FromArray<Foundation.NSDictionary>
			(
				ConfigurationManager.Manager.ValueForKey<Foundation.NSArray>(key)
			)
			.Select(selector).ToList();
		}
	}
}
