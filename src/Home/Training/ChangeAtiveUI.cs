/*
 * Delegate returning a coroutine that gets a training parameter and a completion callback.
 */
using System;
using System.Collections;

namespace Home.Training
{
    public delegate IEnumerator ChangeAtiveUI(TrainingActiveParameter paramter, Action OnFinished);
}
