-- a battle character's attack (battle_<character>_low.lua, _middle.lua, _hi.lua, _meteor_art.lua): the attacker attacks the
-- target (target, attacker, avoid, guard, meteor_art, finish, continuous_attack, range_compatibility)
attacker:visible(true)
target:visible(true)
attacker:PlayAnimation(meteor_art and "meteor_art" or "attack")
Battle.System:PlaySE("attack")
Battle.WaitAnimation(attacker)
if avoid then
	target:PlayAnimation("avoid")
else
	target:PlayAnimation(guard and "guard" or "damage")
	Battle.System:SpawnEffect("effect_hit"):AttachToCharacter(target, ModelLocator.kEffectBodyLocator, "")
	Battle.System:Damage(1.0)
end
Battle.WaitAnimation(target)
Battle.Wait(0.5)
attacker:visible(false)
