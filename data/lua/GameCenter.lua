-- GameCenter: the table's events (GameCenter.OnGamePlay) from the billiards views.
GameCenter = GameCenter or {}

function GameCenter.OnGamePlay(eventName, ...)
    XDebug.Log("GameCenter.OnGamePlay " .. tostring(eventName))
end

return GameCenter
