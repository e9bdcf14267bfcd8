-- Http: the debug console calls Http.UpdateHttp after it switches AppConfig.HttpUrl.
Http = Http or {}

function Http.UpdateHttp()
    XDebug.Log("Http.UpdateHttp")
end

return Http
