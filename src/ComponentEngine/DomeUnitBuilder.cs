/*
 * Creates DomeUnitCore instances and fills in their identity fields: real id, base id, unit type,
 * camp and small type. The public builders differ in the components they attach and in whether
 * they call the scene singleton's AddUnit. BuildSimpleUnit registers the unit and attaches only
 * AroundPosComponent. BuildUnit and BuildMonsterUnit attach combat, action, around-position,
 * position and role-transparent components, but they do not call AddUnit.
 */
using System;
using UnityEngine;
namespace ComponentEngine
{
    public class DomeUnitBuilder
    {
        /// <summary>
        /// Private builder for a unit with no GameObject; it copies the given descriptive fields
        /// onto the unit and registers it with the scene before returning it.
        /// </summary>
        private static DomeUnitCore BuildUnit(
            int real,
            int baseid,
            EUnitType type,
            byte camp,
            int keyId,
            Vector3 origion_pos,
            Vector3 origion_face,
            string name = "unknown",
            int level = 1,
            int team = -1,
            string model="",
            string photo = "",
            int classid=-1,
            float body_size = 0.5f,
            float body_scale = 1f,
            byte body_type = 0,
            bool visible = false)
        {
            DomeUnitCore unit = new DomeUnitCore(null);
            unit.iRealId = real;
            unit.uType = type;
            unit.bCamp = camp;
            unit.iBaseId = keyId;
            unit.originPos = origion_pos;
            unit.originFacing = origion_face;
            unit.strName = name;
            unit.iLevel = level;
            unit.iTeamId = team;
            unit.strModel = model;
            unit.strPhoto = photo;
            unit.bBodyType = body_type;
            unit.fBodyScale = body_scale;
            unit.isVisible = visible;
            DomeSceneCore.Instance.AddUnit(unit);
            return unit;
        }

        public static DomeUnitCore BuildUnit(int realid,int baseid, EUnitType bigType, short camp,GameObject player,int smallType=0)
        {
			DomeUnitCore unit = new DomeUnitCore(player);
			unit.iRealId = realid;
			unit.iBaseId = baseid;
			// The camp comes in as a short and is narrowed to a byte, so only values from 0 to 255
			// keep their value; 300, for example, becomes 44.
			unit.bCamp = (byte)camp;
			unit.uType = bigType;
			unit.iSmallType = smallType;
			unit.AddComponent<CombatPartComponent>();
			unit.AddComponent<ActionComponent>();
			unit.AddComponent<AroundPosComponent>();
			unit.AddComponent<PositionComponent>().Init(unit);         
			// player must be non-null here, because its transform is read to set up the
			// role-transparent component.
			unit.AddComponent<RoleTransparentComponent>().Init(player.transform);

            // The debug axis is created only when the debug HUD is on and only for the local
            // player's unit, and it follows that player's transform.
            if(FightManager.ShowDebugHUD && realid == DomeSceneCore.Instance.LocalPlayerId)
            {
				UnityEngine.Object axisPrefab = Resources.Load("Model/axis");
				GameObject axisObj = GameObject.Instantiate(axisPrefab) as GameObject;				
				DebugAsix axis = axisObj.AddComponent<DebugAsix>();
                axis.player_pos = player.transform;
            }

			return unit;
        }

        public static DomeUnitCore BuildMonsterUnit(int realid, EUnitType bigType, short camp, GameObject player, int smallType = 0)
        {
            DomeUnitCore unit = new DomeUnitCore(player);
            unit.iRealId = realid;
            unit.uType = bigType;
            unit.bCamp = (byte)camp;
            unit.iSmallType = smallType;
            unit.AddComponent<CombatPartComponent>();
            unit.AddComponent<ActionComponent>();
            unit.AddComponent<AroundPosComponent>();
            unit.AddComponent<PositionComponent>().Init(unit);
            unit.AddComponent<RoleTransparentComponent>().Init(player.transform);
            return unit;
        }

        public static DomeUnitCore BuildSimpleUnit(int realid, EUnitType bigType, GameObject go, int smallType = 0)
        {
            DomeUnitCore unit = new DomeUnitCore(go);
            unit.iRealId = realid;
            unit.uType = bigType;
            unit.iSmallType = smallType;
            unit.AddComponent<AroundPosComponent>();
            DomeSceneCore.Instance.AddUnit(unit);
            return unit;
        }
    }
}
