/*
 * Pairs a game id with the names of its game scene and lobby scene; the static create factory
 * fills all three fields in one call.
 */
using UnityEngine;

[System.Serializable]
public class GameItemModel{
    public string gameId;
    public string gameSceneName;
    public string gameLobbySceneName;

    public static GameItemModel create(string gameId, string gameSceneName, string gameLobbySceneName){
        GameItemModel entity = new GameItemModel();
        entity.gameId = gameId;
        entity.gameSceneName = gameSceneName;
        entity.gameLobbySceneName = gameLobbySceneName;
        return entity;
    }
}
