/*
 * Wraps a typed three-argument delegate so it can be dispatched with the exact event-args type, or
 * with base ChartEventArgs, which is cast to T0.
 */
#pragma warning disable
using System;

internal class ActionHandler<T0> : ValueHolder<T0>, IHandlerBinding where T0 : ChartEventArgs
{
	private readonly Action<Renderer2, ChartController, T0> _action;

	public ActionHandler(Action<Renderer2, ChartController, T0> action)
	{
		this._action = action;
	}

	public void Dispatch(Renderer2 renderer, ChartController by, T0 args)
	{
		this._action(renderer, by, args);
	}

	public void Dispatch(Renderer2 renderer, ChartController by, ChartEventArgs args)
	{
		this._action(renderer, by, (T0)(object)args);
	}
}
