-- login_bonus_001: the daily login bonus (LoginBonus plays it with the stamp sheet of the day); its lines are in login_bonus_001_msg.
-- The first line waits for the stamp and the reward's OK, the second for the OK on tomorrow's reward (LoginCtl pushes them on).
local window = AdventureSystem:GetMessageWindow()
local direction = AdventureSystem:GetDirection()

AdventureSystem:LoadBg("bg_school_gate")
window:LoadMessage("adv/", "login_bonus_001_msg")
wait(function() return AdventureSystem:BgIsLoaded() and window:is_message_load() end)

direction:FadeIn({ r = 0, g = 0, b = 0, a = 1 }, 0.5)
wait(function() return direction:is_end() end)
window:Open()
wait(function() return window:is_end() end)

say(1)
say(2)
say(3)

window:Close()
wait(function() return window:is_end() end)
