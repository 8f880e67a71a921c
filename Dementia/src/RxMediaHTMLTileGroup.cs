// The media pages lay out their tile groups with the kiosk's; RxMediaHTMLTileGroup is its name there.
global using RxMediaHTMLTileGroup = Dementia.RxKioskHTMLTileGroup;
