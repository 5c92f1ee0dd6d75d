/*
 * Applies periodic HP and energy regeneration to every living unit that has a combat part, once
 * every iRegenFrameo fixed frames. Activated registers the component and fixes the phase from the
 * current frame, so Init must run first for the phase to match the interval.
 */
namespace ComponentEngine
{
    public class RegenManagerComponent : DomeComponent, DomeInterface, DomeSceneFixedUpdateEvent
    {
        private int iRegenFrameo = 10;

        public int frameno;

        public int specFrameno;

        public RegenManagerComponent() : base()
        {

        }

        /// <summary>
        /// The interval is time times ten, truncated to frames: 1.5 gives 15, while 0.05 gives 0,
        /// which makes the modulo in Activated throw DivideByZeroException.
        /// </summary>
        public void Init(float time)
        {
            iRegenFrameo = (int)(time * 10);
        }

        public override void Activated()
        {
            base.Activated();

            DomeComponentMeta.RegistryObject(this);

            // Activating at frame 37 with an interval of 10 gives phase 7, so regeneration then
            // runs at frames 47, 57 and so on.
            specFrameno = DomeSceneCore.Instance.iCurrSelfFrameNumber % iRegenFrameo;
        }

        public override void Deactivated()
        {
            base.Deactivated();

            DomeComponentMeta.UnRegistryObject(this);
        }

        public void FixedUpdated(DomeSceneCore scene)
        {
            frameno = scene.iCurrSelfFrameNumber;
            if(frameno != 0 && frameno % iRegenFrameo == specFrameno)
            {
                var units = scene.GetAllUnits();

                foreach(var unit in units)
                {
                    if (!(unit is DomeUnitCore))
                        continue;
                    var actor = unit as DomeUnitCore;
                    if (actor.IsDead)
                        continue;

                    if (unit.CombatPart == null)
                        continue;

                    // HP regenerates only while it is above zero; the energy step below runs
                    // whatever the HP.
                    if (unit.CombatPart.iCurrHp > 0 && unit.CombatPart.fRecoveryHp > 0)
                    {
                        if (DomeSceneCore.fightManager.CalcRecovery != null)
                        {
                            unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, DomeSceneCore.fightManager.CalcRecovery(unit.CombatPart.iMaxHp, unit.CombatPart.fRecoveryHp), false);
                        }

                        else
                        {
                            unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, unit.CombatPart.fRecoveryHp, false);

                        }
                    }

                    if (unit.CombatPart.fRecoveryEnergy > 0)
                    {
                        if (DomeSceneCore.fightManager.CalcRecovery != null)
                        {
                            unit.CombatPart.ChangeAttribute(EnumAttrType.iCurEnergy, DomeSceneCore.fightManager.CalcRecovery(unit.CombatPart.iMaxEnergy, unit.CombatPart.fRecoveryEnergy), false);
                        }
                        else
                        {
                            unit.CombatPart.ChangeAttribute(EnumAttrType.iCurEnergy, unit.CombatPart.fRecoveryEnergy, false);
                        }
                    }
                }

            }
        }
    }
}
