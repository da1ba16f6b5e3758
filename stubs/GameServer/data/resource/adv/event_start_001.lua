-- event_start_001: the opening story of the event "星導館お宝探し" (event 1); its lines are in event_start_001_msg.
local window = AdventureSystem:GetMessageWindow()
local direction = AdventureSystem:GetDirection()

AdventureSystem:LoadBg("bg_school_gate")
window:LoadMessage("adv/", "event_start_001_msg")
wait(function() return AdventureSystem:BgIsLoaded() and window:is_message_load() end)

direction:FadeIn({ r = 1, g = 1, b = 1, a = 1 }, 0.5)
wait(function() return direction:is_end() end)
window:Open()
wait(function() return window:is_end() end)

say(1)
say(2)

-- the question waits for a choice, not for a tap on the screen
window:SetMessage(3, 3000, 3002, false)
window:Play()
window:SetChoice(4, 5)
wait(function() return window:is_end() end)

if window:GetChoice() == 0 then
	say(6)
else
	say(7)
end

window:Close()
wait(function() return window:is_end() end)
