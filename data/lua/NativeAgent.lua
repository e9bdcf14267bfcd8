-- NativeAgent: answers from the platform bridge (NativeCall.NativeCallLua).
NativeAgent = NativeAgent or {}

function NativeAgent.WebViewResult(result)
    XDebug.Log("NativeAgent.WebViewResult " .. tostring(result))
end

return NativeAgent
