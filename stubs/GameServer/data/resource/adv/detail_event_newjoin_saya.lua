-- detail_event_newjoin_saya: 紗夜's joining story, played from her detail while she is new; its lines are in detail_event_newjoin_saya_msg.
local window = AdventureSystem:GetMessageWindow()
local direction = AdventureSystem:GetDirection()

AdventureSystem:LoadBg("bg_library")
window:LoadMessage("adv/", "detail_event_newjoin_saya_msg")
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
direction:FadeOut({ r = 0, g = 0, b = 0, a = 1 }, 0.5)
wait(function() return direction:is_end() end)
