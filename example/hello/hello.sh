#!/bin/sh
echo "Hello from $HELLO_HOME, with the arguments: $*"
