using System;
using UnityEngine;

//Загружает сцену поверх текущей (уровень удаляется уничтожением его корня "scene") и сообщает о конце загрузки.
public class dLoading : MonoBehaviour {

  private AsyncOperation loading;
  private Action onComplete;

  public void LoadLevel(int sceneIndex, Action onComplete) {
    Debug.Log("load scene " + sceneIndex);
    this.onComplete = onComplete;
    loading = Application.LoadLevelAdditiveAsync(sceneIndex);
  }

  void Update() {
    if (loading != null && loading.isDone) {
      loading = null;
      if (onComplete != null) onComplete();
    }
  }
}
