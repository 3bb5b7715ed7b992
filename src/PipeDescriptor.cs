/*
 * Holds an endpoint type, a direction and transfer options that cannot change after construction.
 * The constructor checks the values once, and three getters read them back.
 */
using System;
using System.Runtime.CompilerServices;


internal sealed class PipeDescriptor
{
	private readonly EndpointType endpointType;

	private readonly EndpointDirection direction;

	private readonly TransferOptions transferOptions;

	/// <summary>
	/// Only the three outlier modes are accepted, with direction Left or Right. Any other value
	/// throws ArgumentException.
	/// </summary>
	public PipeDescriptor(EndpointType endpointType, EndpointDirection direction, TransferOptions transferOptions)
	{
		// The checks run before any field is assigned, so a rejected call leaves no partly built
		// descriptor. An undefined integer cast to EndpointType falls into default and throws.
		switch (endpointType)
		{
		case EndpointType.Throw:
		case EndpointType.Ignore:
			break;
		default:
			if (endpointType != EndpointType.CountInTotal)
			{
				throw new ArgumentException(StringTable.Lookup(1354100960), StringTable.Lookup(1354100946));
			}
			break;
		}
		// transferOptions is stored without any check; only the other two arguments are validated.
		if (direction != EndpointDirection.Left && direction != EndpointDirection.Right)
		{
			throw new ArgumentException(StringTable.Lookup(1354100960), StringTable.Lookup(1354100905));
		}
		this.endpointType = endpointType;
		this.direction = direction;
		this.transferOptions = transferOptions;
	}

	public EndpointType GetEndpointType()
	{
		PipeDescriptor descriptor = this;
		EndpointType result = descriptor.endpointType;
		return result;
	}

	public EndpointDirection GetEndpointDirection()
	{
		PipeDescriptor descriptor = this;
		EndpointDirection result = descriptor.direction;
		return result;
	}

	public TransferOptions GetTransferOptions()
	{
		PipeDescriptor descriptor = this;
		TransferOptions result = descriptor.transferOptions;
		return result;
	}
}
