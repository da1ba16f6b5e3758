-- episode_event_001: episode 1 of event 1, "お宝の地図" (the Episode archive plays it again); its lines are in episode_event_001_msg.
local window = AdventureSystem:GetMessageWindow()
local direction = AdventureSystem:GetDirection()

AdventureSystem:LoadBg("bg_library")
window:LoadMessage("adv/", "episode_event_001_msg")
wait(function() return AdventureSystem:BgIsLoaded() and window:is_message_load() end)

direction:FadeIn({ r = 0, g = 0, b = 0, a = 1 }, 0.5)
wait(function() return direction:is_end() end)
window:Open()
wait(function() return window:is_end() end)

say(1)

window:SetMessage(2, 3000, 3002, false)
window:Play()
window:SetChoice(3, 4)
wait(function() return window:is_end() end)

if window:GetChoice() == 0 then
	say(5)
else
	say(6)
end
say(7)

window:Close()
wait(function() return window:is_end() end)
direction:FadeOut({ r = 0, g = 0, b = 0, a = 1 }, 0.5)
wait(function() return direction:is_end() end)
