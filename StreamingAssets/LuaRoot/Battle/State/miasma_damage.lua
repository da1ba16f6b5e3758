-- State/miasma_damage.lua: the miasma hurts the party's tainted members (targets)
for _, target in ipairs(targets) do
	target:visible(true)
	target:PlayAnimation("damage")
end
Battle.System:PlaySE("miasma")
Battle.System:MiasmaDamage()
Battle.WaitAnimation(targets[1])
Battle.Wait(0.5)
for _, target in ipairs(targets) do
	target:visible(false)
end
