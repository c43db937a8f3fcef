{
  "zhName": "叠塔大师",
  "enName": "Tower Stack",
  "appId": "com.example.towerstack",
  "iconUrl": "http://127.0.0.1:8765/spread/icon.png",
  "converZhUrl": "http://127.0.0.1:8765/spread/cover_zh.png",
  "converEnUrl": "http://127.0.0.1:8765/spread/cover_en.png",
  "marketUrl": "market://details?id=com.example.towerstack",
  "marketWebUrl": "http://127.0.0.1:8765/spread/app.html",
  "step": 2
}
