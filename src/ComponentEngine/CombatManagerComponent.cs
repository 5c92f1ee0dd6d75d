/*
 * Records combat requests in creation order and gives each a reference id equal to uMinCombatRefid
 * plus its list position, so FindCombat turns an id into an index by subtraction. A dictionary
 * keyed by initiator and cast id maps to that reference id; it rejects duplicate requests and
 * supports lookup by initiator. When the list grows past the valid size plus the extra size, the
 * oldest records are dropped down to the valid size and uMinCombatRefid moves to the first
 * remaining id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ComponentEngine
{
    /// <summary>
    /// 战斗请求校验数据管理
    /// </summary>
    public sealed class CombatManagerComponent : DomeComponent
    {
        int iValidSize;                                                                     /// 有效Combat名额
        int iExtraSize;                                                                     /// 超出了上限后允许的最大冗余比例
        int iCapSize;                                                                       /// 最大容纳上限

        public UInt32 uMinCombatRefid;                                                      /// 列表中的战斗参考ID的最小值，校验战斗请求的ID时使用
        public List<DomeCombatCore> combats;                                                /// 发起过的战斗请求列表
        public Dictionary<long, UInt32> combatsIndex;                                       /// 快速查找战斗id的索引表


        public CombatManagerComponent() : this(2048, 256)
        {

        }

        public CombatManagerComponent(int valid_size = 2048, int extra_size = 256)
        {
            combats = new List<DomeCombatCore>();
            iValidSize = valid_size;
            iExtraSize = extra_size;
            // Reference ids start at 1.
            uMinCombatRefid = 1;
            combatsIndex = new Dictionary<long, uint>();

            // With the defaults, capacity is 2048 + 256 = 2304, so adding the 2305th record
            // triggers a purge.
            iCapSize = valid_size + extra_size;
        }

        public DomeCombatCore CreateCombat(int initiator_refid, int initator_castid, int spell)
        {
            // The initiator goes in the high 32 bits and the cast id is added to the low bits.
            // Example: initiator 5 and cast 9 give 21474836489.
            long combat_index = ((long)initiator_refid << 32) + initator_castid;
            // A repeated initiator and cast pair creates nothing and returns null.
            if(combatsIndex.ContainsKey(combat_index))
                return null;

            // The new id is the minimum plus the current count, which keeps ids contiguous with
            // list positions.
            UInt32 combat_refid = (uint)(uMinCombatRefid + combats.Count);
            DomeCombatCore core = new DomeCombatCore(combat_refid, initiator_refid, initator_castid, spell);
            combats.Add(core);
            combatsIndex.Add(combat_index, combat_refid);

            // Trims back to iValidSize; with the defaults, 257 of the oldest records are dropped.
            if (combats.Count > iCapSize)
                PurgeInvalidCombats(iValidSize);

            return core;
        }

        /// <summary>
        /// 修改了 combats 和 uMinCombatRefid
        /// </summary>
        void PurgeInvalidCombats(int valid_size)
        {
            // Records leave from the front, oldest first, and each removal also drops its
            // dictionary key. Afterward uMinCombatRefid is read from combats[0] outside the try,
            // so at least one record has to remain.
            try
            {
                //
                // 先删除字典里的索引，如果索引对不上可能会导致字典里多出现一些东西
                //
                while (combats.Count > valid_size)
                {
                    long combat_index = ((long)combats[0].iInitiatorRefid << 32) + combats[0].iInitatorCastid;
                    combats.RemoveAt(0);
                    combatsIndex.Remove(combat_index);
                }
            }
            catch (Exception)
            {
                //
                // 在多线程异步情况下，指不定会出现意想不到的问题，索性不管
                //
            }

            /// combats的个数可能会因为多线程而被无限制的增长，所以这里必须把
            /// 删除后的第一个值赋给uMinCombatRefid才能正确的保证战斗combatid的
            /// 唯一性。
            uMinCombatRefid = combats[0].uCombatRefId;
        }

        public DomeCombatCore FindCombat(UInt32 combat_refid)
        {
            // The subtraction is done in uint and then cast to int, so an id below the minimum
            // becomes negative and is rejected. Example: minimum 100 and id 99 give -1, which
            // returns null.
            Int32 index = (int)(combat_refid - uMinCombatRefid);
            if (index >= 0 && index < combats.Count)
            {
                return combats[index];
            }

            return null;
        }

        /// <summary>
        /// 按照施法发起者进程Ref ID查找相关的战斗核心对象，以此获得适当的战斗请求校验参考数据
        /// </summary>
        public DomeCombatCore FindCombatByInitiator(int initiator_refid, int initiator_castid)
        {
            // Uses the same key layout as CreateCombat; returns null when the pair was never
            // recorded or has been purged.
            long combat_index = ((long)initiator_refid << 32) + initiator_castid;
            if (combatsIndex.ContainsKey(combat_index))
            {
                UInt32 combat_refid = combatsIndex[combat_index];
                return FindCombat(combat_refid);
            }
            return null;
        }

        public List<DomeCombatCore> FindAllCombatsByInitiator(int initiator_refid)
        {
            // A linear scan that returns a new list in creation order, empty when nothing matches.
            List<DomeCombatCore> _combats= new List<DomeCombatCore>();
            foreach(DomeCombatCore combat in combats)
            {
                if(combat.iInitiatorRefid == initiator_refid)
                    _combats.Add(combat);
            }
            return _combats;
        }
    }
}
