-- State/title.lua: the battle's title (the animation object of the battle's kind) until it ends
local title = Battle.System:CreateTitleAnimationObject()
while title:is_animation_running() do
	coroutine.yield()
end
title:Destroy()
