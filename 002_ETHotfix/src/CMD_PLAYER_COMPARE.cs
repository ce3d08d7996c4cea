using System.Collections.Generic;
using System.Linq;
using ETModel;
using MongoDB.Bson;
using MongoDB.Bson.IO;

namespace ETHotfix
{
	/// <summary>
	/// Compares the player with another role (`guid`, online or read from Mongo.Role): answers
	/// each side's score of each kind ("self", and "other" when `guid` is given), as
	/// PlayerCompareConfigCategory works them out from the role's export.
	/// </summary>
	public class CMD_PLAYER_COMPARE : RoleCommand
	{
		public override ushort GetMsgID() => 1301;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			DData answer = ResponseUtil.Success;
			answer.Set("self", Score(Export(player.Role)));
			long guid = args.QueryLong("guid");
			if (guid != 0)
			{
				Role other = await Load(guid);
				if (other == null)
				{
					return ResponseUtil.CommonError("Data_Error");
				}
				answer.Set("other", Score(Export(other)));
			}
			return answer;
		}

		private static async ETTask<Role> Load(long guid)
		{
			Player online = SingleComponent<PlayerComponent>.Instance.Players.Values.FirstOrDefault(p => p.Role.Guid == guid);
			if (online != null)
			{
				return online.Role;
			}
			RoleDocument document = await Mongo.Role.FindAsync<RoleDocument>(d => d.Id == guid);
			return document == null ? null : new Role(document.Id, document.Account, new DData(document.Data.ToJson(new JsonWriterSettings { OutputMode = JsonOutputMode.RelaxedExtendedJson })));
		}

		/// <summary>
		/// The snapshot the scores read: the role's units as the team's slots, and the records it
		/// holds (resonance, the profile's shape fetters, equipment, emblems, thrones); what the role does
		/// not hold is absent.
		/// </summary>
		private static DData Export(Role role)
		{
			List<DData> slots = role.UnitContainer.Values.Select(u => new DData("UnitId", u.ClassId, "IID", u.IID, "Quality", u.Quality)).ToList();
			return new DData("team", new DData("SlotInfos", slots), "resonance", role.ResonanceInfo.DB, "ShapeFetter", role.Profile.DB,
				"Equips", role.Equips.DB, "Emblems", role.Emblems.DB, "Thrones", role.Thrones.DB);
		}

		private static DData Score(DData export)
		{
			PlayerCompareConfigCategory scores = PlayerCompareConfigCategory.Instance;
			return new DData("hero", scores.GetHeroScore(export), "arklab", scores.GetArkLabScore(export),
				"collection", scores.GetCollectionsScore(export), "equip", scores.GetEquipScore(export),
				"throne", scores.GetThroneScore(export), "emblem", scores.GetEmblemScore(export),
				"holyitem", scores.GetHolyItemScore(export), "worldtree", scores.GetWorldTreeScore(export),
				"zodiac", scores.GetZodiacScore(export), "drone", scores.GetDroneScore(export),
				"herospirit", scores.GetHeroSpiritScore(export));
		}
	}
}
