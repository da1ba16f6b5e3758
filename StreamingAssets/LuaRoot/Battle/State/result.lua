-- State/result.lua: the left party after the battle (members, win, badgebroken; tutorial in a tutorial battle); it stays
-- until the player replays or goes on
local result = nil
if win then
	result = Battle.System:CreateResultWinObject()
else
	result = Battle.System:CreateAnimationObject("ResultLose")
end
dispose_ = function()
	result:Destroy()
end
for _, member in ipairs(members) do
	member:visible(true)
	member:PlayAnimation(win and "win" or "lose")
end
while true do
	coroutine.yield()
end
