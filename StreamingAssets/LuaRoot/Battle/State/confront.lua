-- State/confront.lua: a party shows its members before the battle (members)
for _, member in ipairs(members) do
	member:visible(true)
	member:PlayAnimation("confront")
end
Battle.WaitAnimation(members[1])
Battle.Wait(1.0)
